using System;
using renvaTix.Server.DataCollector;
using dfsInterop.Server;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
    /// <summary>
    /// The DFSNamespaceConverter class manages loading and storing DFS Namesapces stored as
    /// XML.
    /// </summary>
    public class DFSNamespaceConverter
    {
        /// <summary>
        ///  Loads a DFS namespace into the sxRoot
        /// </summary>
        /// <param name="sxRoot">Namespace root where the DFS namespace will be loaded</param>
        /// <param name="dfsRootName">Name of the DFS namespace</param>
		static public void Load(ObjectFactory factory, INamespaceRootObject sxRoot, string dfsRootName)
		{
			// Building the root object resolves its server name, so the same root given under
			// another host name maps to the same object.
			Uri uri = new Uri(typeof(DFSRootObject), dfsRootName);

			RemotingTypes.IDFSRootObject dfsRootObject = (RemotingTypes.IDFSRootObject)factory.GetObject(uri);

			// retrieves only top level Frolder/Link objects
			System.Collections.IEnumerator top = BaseObjectHelpers.GetChildrenOfType( dfsRootObject, typeof(RemotingTypes.IDFSLinkObject) );
			while( top.MoveNext() )
			{
				AddAndRecurse(sxRoot.RootFolder, (IBaseObject)top.Current);
			}
		}

        /// <summary>
        /// Stores the sxRoot DFS Namespace at the path specified by pathIn
        /// </summary>
        /// <param name="sxRoot"></param>
        /// <param name="pathIn"></param>
        static public void Store(INamespaceRootObject sxRoot, string pathIn)
		{
            throw new ApplicationException("DFSNamespaceConverter.Store not implemented yet");
		}


        /// <summary>
        /// Copies folders and links into the namespace tree; any other node type raises an
        /// exception.
        /// </summary>
        static private void AddAndRecurse(INamespaceFolderObject parentFolder, IBaseObject subObject)
		{
			if (subObject is RemotingTypes.IDFSFolderObject)
			{
				INamespaceFolderObject folder;
				folder = parentFolder.AddSubFolder(subObject.Name);
				System.Collections.IEnumerator contents = BaseObjectHelpers.GetChildrenOfType( subObject, typeof(RemotingTypes.IDFSLinkObject) );
				while( contents.MoveNext() )
				{
					AddAndRecurse(folder, (IBaseObject)contents.Current);
				}

			}
			else if (subObject is RemotingTypes.IDFSLinkObject)
			{
				RemotingTypes.IDFSLinkObject dfsLink = (RemotingTypes.IDFSLinkObject)subObject;

				INamespaceLinkObject link;
				link = parentFolder.AddLink(dfsLink.Name, null);

				// Reading StoragePaths loads the link properties from DFS; each target becomes a
				// link target in order.
				System.Collections.Specialized.StringCollection targets = dfsLink.StoragePaths;
				foreach( string target in targets )
				{
					link.AddTarget(target);
				}
			}
			else
			{
				throw new ApplicationException("Unknown type contained in DFSNamespace hierarchy");
			}
		}

    }
}
