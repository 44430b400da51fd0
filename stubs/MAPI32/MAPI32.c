/*
 * Stand-in for MAPI32.DLL (simple MAPI of the Windows mail program), for Mono on Linux.
 * Only MAPISendMail, which Evberen.Utility.Mail.Mapi calls. Instead of opening a mail
 * program, every message is put into a new folder below the outbox folder named by the
 * environment variable EVBEREN_MAPI_OUTBOX (default: "outbox" in the working directory):
 * message.txt with recipients, subject and body, and a copy of each attachment.
 * The structures follow the fields that Mapi.cs marshals. Attachment paths are Windows
 * paths: backslashes are read as '/'.
 */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_CC 2

typedef struct
{
	int32_t reserved;
	int32_t recipClass;
	char *name;
	char *address;
	int32_t eIDSize;
	void *entryID;
} MapiRecipDesc;

typedef struct
{
	int32_t reserved;
	int32_t flags;
	int32_t position;
	char *path;
	char *name;
	void *type;
} MapiFileDesc;

typedef struct
{
	int32_t reserved;
	char *subject;
	char *noteText;
	char *messageType;
	char *dateReceived;
	char *conversationID;
	int32_t flags;
	void *originator;
	int32_t recipCount;
	MapiRecipDesc *recips;
	int32_t fileCount;
	MapiFileDesc *files;
} MapiMessage;

/* The callers pass Windows paths: '\\' becomes '/'. */
static int copy_file(const char *windowsPath, const char *to)
{
	char buffer[65536], from[4096];
	size_t n;
	FILE *in, *out;
	char *c;
	snprintf(from, sizeof from, "%s", windowsPath);
	for (c = from; *c; c++)
		if (*c == '\\')
			*c = '/';
	in = fopen(from, "rb");
	if (!in)
		return 0;
	out = fopen(to, "wb");
	if (!out)
	{
		fclose(in);
		return 0;
	}
	while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
		fwrite(buffer, 1, n, out);
	fclose(in);
	return fclose(out) == 0;
}

static const char *base_name(const char *path)
{
	const char *slash = strrchr(path, '/');
	const char *backslash = strrchr(path, '\\');
	if (backslash > slash)
		slash = backslash;
	return slash ? slash + 1 : path;
}

uint32_t MAPISendMail(void *session, void *hwnd, MapiMessage *message, int32_t flags, int32_t reserved)
{
	static int count = 0;
	const char *outbox = getenv("EVBEREN_MAPI_OUTBOX");
	char folder[4096], file[4096];
	FILE *text;
	int i;

	if (!message)
		return MAPI_E_FAILURE;
	if (!outbox || !*outbox)
		outbox = "outbox";
	mkdir(outbox, 0777);
	snprintf(folder, sizeof folder, "%s/mail-%ld-%d-%d", outbox, (long)time(NULL), (int)getpid(), ++count);
	if (mkdir(folder, 0777) != 0)
		return MAPI_E_FAILURE;

	for (i = 0; i < message->fileCount; i++)
	{
		const MapiFileDesc *attachment = &message->files[i];
		const char *name = attachment->name && *attachment->name ? attachment->name : base_name(attachment->path);
		snprintf(file, sizeof file, "%s/%s", folder, base_name(name));
		if (!attachment->path || !copy_file(attachment->path, file))
			return MAPI_E_ATTACHMENT_NOT_FOUND;
	}

	snprintf(file, sizeof file, "%s/message.txt", folder);
	text = fopen(file, "w");
	if (!text)
		return MAPI_E_FAILURE;
	for (i = 0; i < message->recipCount; i++)
		fprintf(text, "%s: %s <%s>\n", message->recips[i].recipClass == MAPI_CC ? "Cc" : "To",
			message->recips[i].name ? message->recips[i].name : "",
			message->recips[i].address ? message->recips[i].address : "");
	fprintf(text, "Subject: %s\n", message->subject ? message->subject : "");
	for (i = 0; i < message->fileCount; i++)
		fprintf(text, "Attachment: %s\n", base_name(message->files[i].name && *message->files[i].name ? message->files[i].name : message->files[i].path));
	fprintf(text, "\n%s\n", message->noteText ? message->noteText : "");
	return fclose(text) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
