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
 * Without the setting or the file, no product is installed. The list is read by the ini
 * functions of the kernel32 stand-in (../kernel32/profile.c), which are built into libmsi.so too.
 */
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
#define LIST_SIZE 65536

int GetPrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpDefault,
	char *lpReturnedString, int nSize, const char *lpFileName);
int GetPrivateProfileSectionNamesA(char *lpszReturnBuffer, int nSize, const char *lpFileName);

/* The product list file, or NULL without the setting. */
static const char *product_list(void)
{
	const char *name = getenv("EVBEREN_MSI_PRODUCTS");
	return name && *name ? name : NULL;
}

/* A product code is a GUID in braces: 38 characters. */
static int is_product_code(const char *code)
{
	return code && strlen(code) == 38 && code[0] == '{' && code[37] == '}';
}

/*
 * The index-th product of the list (index >= 0), or the product with the code (code given), as
 * the name of its section in codes; NULL when there is none.
 */
static const char *find_product(char *codes, int index, const char *code)
{
	codes[0] = codes[1] = 0;
	if (product_list())
		GetPrivateProfileSectionNamesA(codes, LIST_SIZE, product_list());
	for (char *current = codes; *current; current += strlen(current) + 1, index--)
		if (code ? strcasecmp(current, code) == 0 : index == 0)
			return current;
	return NULL;
}

/* Writes the code of the iProductIndex-th product (38 characters and the terminator). */
unsigned int MsiEnumProducts(unsigned int iProductIndex, char *lpProductBuf)
{
	static char codes[LIST_SIZE];
	const char *code;
	if (!lpProductBuf)
		return ERROR_INVALID_PARAMETER;
	if (!(code = find_product(codes, (int)iProductIndex, NULL)))
		return ERROR_NO_MORE_ITEMS;
	snprintf(lpProductBuf, 39, "%s", code);
	return ERROR_SUCCESS;
}

/*
 * Writes the property of the product into lpValueBuf, of *pcchValueBuf characters with the
 * terminator; *pcchValueBuf then holds the value's length. ERROR_MORE_DATA when it does not fit.
 */
unsigned int MsiGetProductInfo(const char *szProduct, const char *szProperty, char *lpValueBuf, unsigned int *pcchValueBuf)
{
	static char codes[LIST_SIZE];
	/* the default of a property that the product does not have: no line of the list holds it */
	const char *missing = "\x01";
	char value[4096];
	unsigned int size, length;
	if (!is_product_code(szProduct) || !szProperty || (lpValueBuf && !pcchValueBuf))
		return ERROR_INVALID_PARAMETER;
	if (!find_product(codes, -1, szProduct))
		return ERROR_UNKNOWN_PRODUCT;
	GetPrivateProfileString(szProduct, szProperty, missing, value, sizeof value, product_list());
	if (strcmp(value, missing) == 0)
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
