/*
 * Stand-in for the private profile (ini file) functions of kernel32.dll (Windows), for Mono on
 * Linux; built into libkernel32.so with kernel32.c. Only the functions that
 * Evberen.Utility.Ini.Ini declares (ANSI strings). The file is the one given, a Windows path as
 * the code passes it ('\' is read as '/'). Section and key names are compared without regard to
 * case, as on Windows. Files of up to MAX_LINES lines of up to LINE_SIZE - 1 characters.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINES 4096
#define LINE_SIZE 1024

typedef struct
{
	int count;
	char lines[MAX_LINES][LINE_SIZE];
} Profile;

static char *trim(char *text)
{
	char *end = text + strlen(text);
	while (isspace((unsigned char)*text))
		text++;
	while (end > text && isspace((unsigned char)end[-1]))
		*--end = 0;
	return text;
}

static void unix_path(const char *fileName, char *path, size_t size)
{
	char *c;
	snprintf(path, size, "%s", fileName ? fileName : "");
	for (c = path; *c; c++)
		if (*c == '\\')
			*c = '/';
}

/* Reads the file's lines, without line ends; an empty profile when it does not exist. */
static Profile *read_profile(const char *fileName)
{
	char path[4096];
	Profile *profile = calloc(1, sizeof(Profile));
	FILE *file;
	unix_path(fileName, path, sizeof path);
	file = fopen(path, "r");
	if (!file)
		return profile;
	while (profile->count < MAX_LINES && fgets(profile->lines[profile->count], LINE_SIZE, file))
	{
		char *line = profile->lines[profile->count++];
		line[strcspn(line, "\r\n")] = 0;
	}
	fclose(file);
	return profile;
}

/* The section name of a "[name]" line (into name), or 0 when the line is none. */
static int section_of(const char *line, char *name)
{
	char copy[LINE_SIZE];
	char *text;
	snprintf(copy, sizeof copy, "%s", line);
	text = trim(copy);
	if (*text != '[' || !strchr(text, ']'))
		return 0;
	*strchr(text, ']') = 0;
	strcpy(name, trim(text + 1));
	return 1;
}

/* The key of a "key=value" line (into key) and a pointer to its value, or NULL. */
static const char *key_of(const char *line, char *key)
{
	const char *equals = strchr(line, '=');
	if (!equals || *line == ';')
		return NULL;
	snprintf(key, LINE_SIZE, "%.*s", (int)(equals - line), line);
	memmove(key, trim(key), strlen(trim(key)) + 1);
	return equals + 1;
}

/* Appends text and its terminator to a list of strings; 0 when it does not fit. */
static int append(char *buffer, int size, int *used, const char *text)
{
	int length = strlen(text);
	if (*used + length + 2 > size)
		return 0;
	memcpy(buffer + *used, text, length + 1);
	*used += length + 1;
	return 1;
}

/* Ends a list of strings with a second terminator; size-2 when it was cut off. */
static int end_list(char *buffer, int size, int used, int complete)
{
	if (size < 2)
		return 0;
	buffer[used] = 0;
	buffer[used + 1] = 0;
	return complete ? used : size - 2;
}

int GetPrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpDefault,
	char *lpReturnedString, int nSize, const char *lpFileName)
{
	Profile *profile = read_profile(lpFileName);
	char name[LINE_SIZE], key[LINE_SIZE], value[LINE_SIZE];
	const char *found = NULL, *text;
	int in_section = 0, length;
	for (int i = 0; i < profile->count && !found; i++)
	{
		if (section_of(profile->lines[i], name))
			in_section = lpAppName && strcasecmp(name, lpAppName) == 0;
		else if (in_section && lpKeyName && (text = key_of(profile->lines[i], key)) && strcasecmp(key, lpKeyName) == 0)
			found = text;
	}
	snprintf(value, sizeof value, "%s", found ? found : lpDefault ? lpDefault : "");
	free(profile);
	text = trim(value);
	length = strlen(text);
	/* a value in matching quotes is given without them */
	if (found && length >= 2 && (*text == '"' || *text == '\'') && text[length - 1] == *text)
	{
		text++;
		length -= 2;
	}
	if (nSize <= 0)
		return 0;
	if (length > nSize - 1)
		length = nSize - 1;
	memcpy(lpReturnedString, text, length);
	lpReturnedString[length] = 0;
	return length;
}

/* Writes key=value into the section (both made when missing), into the file (made when missing). */
int WritePrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpString, const char *lpFileName)
{
	Profile *profile = read_profile(lpFileName);
	char path[4096], name[LINE_SIZE], key[LINE_SIZE], line[LINE_SIZE], entry[LINE_SIZE];
	int in_section = 0, end = -1, at = -1;
	FILE *file;
	if (!lpAppName || !lpKeyName || !lpString)
	{
		free(profile);
		return 0;
	}
	snprintf(entry, sizeof entry, "%s=%s", lpKeyName, lpString);
	for (int i = 0; i < profile->count && at < 0; i++)
	{
		if (section_of(profile->lines[i], name))
			in_section = strcasecmp(name, lpAppName) == 0;
		else if (in_section && key_of(profile->lines[i], key) && strcasecmp(key, lpKeyName) == 0)
			at = i;
		if (in_section && *trim(strcpy(line, profile->lines[i])))
			end = i;
	}
	unix_path(lpFileName, path, sizeof path);
	file = fopen(path, "w");
	if (!file)
	{
		free(profile);
		return 0;
	}
	for (int i = 0; i < profile->count; i++)
	{
		fprintf(file, "%s\n", i == at ? entry : profile->lines[i]);
		if (i == end && at < 0)
			fprintf(file, "%s\n", entry);
	}
	if (end < 0)
		fprintf(file, "[%s]\n%s\n", lpAppName, entry);
	free(profile);
	return fclose(file) == 0;
}

/* The section names, each ended by a terminator, and one more terminator at the end. */
int GetPrivateProfileSectionNamesA(char *lpszReturnBuffer, int nSize, const char *lpFileName)
{
	Profile *profile = read_profile(lpFileName);
	char name[LINE_SIZE];
	int used = 0, complete = 1;
	for (int i = 0; i < profile->count && complete; i++)
		if (section_of(profile->lines[i], name))
			complete = append(lpszReturnBuffer, nSize, &used, name);
	free(profile);
	return end_list(lpszReturnBuffer, nSize, used, complete);
}

/* The "key=value" lines of the section, each ended by a terminator, and one more at the end. */
int GetPrivateProfileSectionA(const char *lpAppName, char *lpReturnedString, int nSize, const char *lpFileName)
{
	Profile *profile = read_profile(lpFileName);
	char name[LINE_SIZE], line[LINE_SIZE];
	int used = 0, complete = 1, in_section = 0;
	for (int i = 0; i < profile->count && complete; i++)
	{
		if (section_of(profile->lines[i], name))
			in_section = lpAppName && strcasecmp(name, lpAppName) == 0;
		else if (in_section && *trim(strcpy(line, profile->lines[i])))
			complete = append(lpReturnedString, nSize, &used, trim(line));
	}
	free(profile);
	return end_list(lpReturnedString, nSize, used, complete);
}
