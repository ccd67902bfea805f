/*
 * Stand-in for MapiAdmin.dll and the MAPI profile store under Mono on Linux; not part of OPH.
 * Built as libMapiAdmin.so, found by Mono for MapiAdmin.dll on LD_LIBRARY_PATH.
 * The store is a folder, MAPIADMIN_STORE or else ~/.mapiadmin:
 *   profiles/NAME         one file a profile, holding what CreateMapiProfile was given
 *   credentials/TARGET    one file a saved domain credential
 *   logonprompt           the defaults of the logon prompt
 * Mono passes the LPTStr strings as UTF-8 and each bool as a 4-byte int. Each call but
 * UninitializeMapi returns an HRESULT: 0 on success, E_FAIL when the store cannot be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/stat.h>

#define S_OK 0
#define E_FAIL ((int)0x80004005)
#define MAPI_E_COLLISION ((int)0x80040604)

static void store_path(char *path, size_t size, const char *folder, const char *name)
{
	const char *store = getenv("MAPIADMIN_STORE");
	char home[4096];

	if (store == NULL || *store == '\0') {
		snprintf(home, sizeof home, "%s/.mapiadmin", getenv("HOME") ? getenv("HOME") : ".");
		store = home;
	}
	if (folder == NULL)
		snprintf(path, size, "%s/%s", store, name);
	else if (name == NULL)
		snprintf(path, size, "%s/%s", store, folder);
	else
		snprintf(path, size, "%s/%s/%s", store, folder, name);
}

static FILE *open_store_file(const char *folder, const char *name)
{
	char path[8192];

	if (folder != NULL) {
		store_path(path, sizeof path, folder, NULL);
		mkdir(path, 0700);
	}
	store_path(path, sizeof path, folder, name);
	return fopen(path, "w");
}

int InitializeMapi(void)
{
	char path[8192];

	store_path(path, sizeof path, NULL, "");
	return mkdir(path, 0700) == 0 || access(path, W_OK) == 0 ? S_OK : E_FAIL;
}

/* The store keeps nothing open between calls, so there is nothing to release. */
void UninitializeMapi(void)
{
}

int MapiProfileExists(const char *profileName)
{
	char path[8192];

	store_path(path, sizeof path, "profiles", profileName);
	return access(path, F_OK) == 0;
}

int CreateMapiProfile(const char *profileName, const char *homeServer, const char *mailboxName,
	const char *userName, int enableRpcOverHttp, const char *rpcHttpProxyServerName,
	const char *rpcHttpProxyPrincipalName, int enableCachedExchangeMode, int replaceExisting)
{
	FILE *file;

	if (!replaceExisting && MapiProfileExists(profileName))
		return MAPI_E_COLLISION;
	if ((file = open_store_file("profiles", profileName)) == NULL)
		return E_FAIL;
	fprintf(file, "HomeServer=%s\nMailboxName=%s\nUserName=%s\nEnableRpcOverHttp=%d\n"
		"RpcHttpProxyServerName=%s\nRpcHttpProxyPrincipalName=%s\nEnableCachedExchangeMode=%d\n",
		homeServer, mailboxName, userName, enableRpcOverHttp != 0,
		rpcHttpProxyServerName, rpcHttpProxyPrincipalName, enableCachedExchangeMode != 0);
	return fclose(file) == 0 ? S_OK : E_FAIL;
}

int SaveDomainCredential(const char *targetName, const char *userName, const char *password, int sessionOnly)
{
	FILE *file = open_store_file("credentials", targetName);

	if (file == NULL)
		return E_FAIL;
	fprintf(file, "UserName=%s\nPassword=%s\nSessionOnly=%d\n", userName, password, sessionOnly != 0);
	return fclose(file) == 0 ? S_OK : E_FAIL;
}

int DeleteSavedCredential(const char *targetName)
{
	char path[8192];

	store_path(path, sizeof path, "credentials", targetName);
	return unlink(path) == 0 ? S_OK : E_FAIL;
}

int SetLoginPromptDefaults(const char *userName, const char *domainName)
{
	FILE *file = open_store_file(NULL, "logonprompt");

	if (file == NULL)
		return E_FAIL;
	fprintf(file, "UserName=%s\nDomainName=%s\n", userName, domainName);
	return fclose(file) == 0 ? S_OK : E_FAIL;
}
