/* Stand-in for the one Windows shell32 function the configuration tool calls (UpgradeSettings'
   RemoveOldFiles). There is no All Users start menu here, so the call fails, as it does on Windows
   for a folder that doesn't exist, and the old shortcuts are left alone. */
int SHGetSpecialFolderPath(void *owner, char *path, int folder, int create)
{
    (void)owner; (void)folder; (void)create;
    if (path)
        path[0] = 0;
    return 0;
}
