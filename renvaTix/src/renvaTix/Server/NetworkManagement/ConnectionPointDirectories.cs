/*
 * Splits a server:/path name at its first colon and asks NativeNetwork.ListDirectory for the entry
 * names under that path on that server. Each returned name is turned back into a full
 * server:/path/name. Bad input and any listing failure both surface as ListDirectoriesException,
 * and a listing failure carries the original exception inside.
 */
using System;
using System.Collections.Specialized;
using talsaTro.ErrorHandling;
using dorveTec;

namespace renvaTix.Server.NetworkManagement
{
    public class ConnectionPointDirectories
    {
        public ConnectionPointDirectories()
        {
            Class.InitCRT();
        }

        /// <summary>
        /// The directories and files in an NFS directory given as server:/path, each as
        /// server:/path/name.
        /// </summary>
        public void Get(String strPath, out StringCollection scDirectories, out StringCollection scFiles)
        {
            int iColon = strPath.IndexOf(':');
            // IndexOf gives -1 when there is no colon and 0 for a leading colon, so both are
            // rejected before any lookup.
            if (iColon <= 0)
            {
                throw new ListDirectoriesException(String.Format("{0} is not a server:/path name", strPath));
            }
            String strServer = strPath.Substring(0, iColon);
            String strDirectory = strPath.Substring(iColon + 1);
            StringCollection scDirectoryNames, scFileNames;
            try
            {
                NativeNetwork.ListDirectory(strServer, strDirectory, out scDirectoryNames, out scFileNames);
            }
            catch (Exception e)
            {
                throw new ListDirectoriesException(String.Format("Listing {0} failed", strPath), e);
            }
            // For example, nfs1:/export/ gives server nfs1, directory /export/ and prefix
            // nfs1:/export/, so exactly one slash joins each name.
            String strPrefix = strPath.TrimEnd('/') + "/";
            scDirectories = new StringCollection();
            scFiles = new StringCollection();
            foreach (String strName in scDirectoryNames)
            {
                scDirectories.Add(strPrefix + strName);
            }
            foreach (String strName in scFileNames)
            {
                scFiles.Add(strPrefix + strName);
            }
        }
    }
}
