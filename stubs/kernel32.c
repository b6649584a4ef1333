/* Stand-in for Windows' kernel32, which these machines lack: only the function that
   src/ModMain.cs calls. A Linux file system has no 8.3 names, so this answers as Windows
   does on a volume without them: the short name of an existing path is the path itself. */
#include <string.h>
#include <sys/stat.h>

/* Returns 0 when the path does not exist; the size needed, NUL included, when the buffer is
   too small (nothing is written); else the length copied, NUL not included. */
int GetShortPathNameA(const char *lpszLongPath, char *lpszShortPath, int cchBuffer)
{
  struct stat st;
  int len;
  if (stat(lpszLongPath, &st) != 0)
    return 0;
  len = (int)strlen(lpszLongPath);
  if (len + 1 > cchBuffer)
    return len + 1;
  memcpy(lpszShortPath, lpszLongPath, len + 1);
  return len;
}
