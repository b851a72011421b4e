/* Stand-in for advapi32.dll LogonUser (BMailLib LogonUserUtils.QueryLogonUser).
 * No Windows sign-in service is rebuilt here, so every sign-in is refused: FALSE, no token,
 * last error ERROR_LOGON_FAILURE (1326) as Windows gives for a wrong name or password. */
#include <errno.h>

#define ERROR_LOGON_FAILURE 1326

int LogonUser(const char *user, const char *domain, const char *password,
              int logonType, int logonProvider, void **token)
{
    (void)user; (void)domain; (void)password; (void)logonType; (void)logonProvider;
    if (token)
        *token = 0;
    errno = ERROR_LOGON_FAILURE;
    return 0;
}
