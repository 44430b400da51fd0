/*
 * Stand-in for msi.dll (Windows Installer), for Mono on Linux. Only MsiEnumProducts and
 * MsiGetProductInfo, which Evberen.Utility.Installer.MsiApi declares (CharSet.Auto: UTF-8 strings
 * under Mono). The installed products are read from the product list file named by the
 * environment variable EVBEREN_MSI_PRODUCTS, one section a product, its properties below it:
 *
 *   [{0A1B2C3D-1111-2222-3333-444455556666}]
 *   ProductName=...
 *   VersionString=...
 *   InstallLocation=...
 *   Publisher=...
 *
 * Without the setting or the file, no product is installed.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608

static char *trim(char *text)
{
	char *end = text + strlen(text);
	while (isspace((unsigned char)*text))
		text++;
	while (end > text && isspace((unsigned char)end[-1]))
		*--end = 0;
	return text;
}

/* A product code is a GUID in braces: 38 characters. */
static int is_product_code(const char *code)
{
	return code && strlen(code) == 38 && code[0] == '{' && code[37] == '}';
}

/*
 * Walks the product list: the index-th product (index >= 0), or the product with the code
 * (index < 0). Copies its code to code_out and, when property is given, its value to value_out.
 * Returns 1 when the product was found, and sets *has_value when the property was found too.
 */
static int find_product(int index, const char *code, const char *property, char *code_out, char *value_out, int *has_value)
{
	const char *name = getenv("EVBEREN_MSI_PRODUCTS");
	FILE *list = name && *name ? fopen(name, "r") : NULL;
	char line[4096];
	int current = -1, found = 0;
	*has_value = 0;
	if (!list)
		return 0;
	while (fgets(line, sizeof line, list))
	{
		char *text = trim(line), *equals;
		if (*text == '[')
		{
			if (found)
				break;
			text[strcspn(text, "]")] = 0;
			current++;
			found = index >= 0 ? current == index : strcasecmp(text + 1, code) == 0;
			if (found)
				snprintf(code_out, 39, "%s", text + 1);
		}
		else if (found && property && (equals = strchr(text, '=')))
		{
			*equals = 0;
			if (strcasecmp(trim(text), property) == 0)
			{
				snprintf(value_out, 4096, "%s", trim(equals + 1));
				*has_value = 1;
			}
		}
	}
	fclose(list);
	return found;
}

/* Writes the code of the iProductIndex-th product (38 characters and the terminator). */
unsigned int MsiEnumProducts(unsigned int iProductIndex, char *lpProductBuf)
{
	char code[39], value[4096];
	int has_value;
	if (!lpProductBuf)
		return ERROR_INVALID_PARAMETER;
	if (!find_product((int)iProductIndex, NULL, NULL, code, value, &has_value))
		return ERROR_NO_MORE_ITEMS;
	memcpy(lpProductBuf, code, 39);
	return ERROR_SUCCESS;
}

/*
 * Writes the property of the product into lpValueBuf, of *pcchValueBuf characters with the
 * terminator; *pcchValueBuf then holds the value's length. ERROR_MORE_DATA when it does not fit.
 */
unsigned int MsiGetProductInfo(const char *szProduct, const char *szProperty, char *lpValueBuf, unsigned int *pcchValueBuf)
{
	char code[39], value[4096];
	int has_value;
	unsigned int size, length;
	if (!is_product_code(szProduct) || !szProperty || (lpValueBuf && !pcchValueBuf))
		return ERROR_INVALID_PARAMETER;
	if (!find_product(-1, szProduct, szProperty, code, value, &has_value))
		return ERROR_UNKNOWN_PRODUCT;
	if (!has_value)
		return ERROR_UNKNOWN_PROPERTY;
	length = strlen(value);
	size = pcchValueBuf ? *pcchValueBuf : 0;
	if (pcchValueBuf)
		*pcchValueBuf = length;
	if (!lpValueBuf)
		return ERROR_SUCCESS;
	if (length >= size)
	{
		if (size > 0)
		{
			memcpy(lpValueBuf, value, size - 1);
			lpValueBuf[size - 1] = 0;
		}
		return ERROR_MORE_DATA;
	}
	memcpy(lpValueBuf, value, length + 1);
	return ERROR_SUCCESS;
}
