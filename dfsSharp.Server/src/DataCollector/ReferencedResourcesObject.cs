/*
 * Presents the top-level user-defined folders as the children of a named collection object. When a
 * compatible type is requested, it queries PhysicalViewFolders for rows with a null
 * pvfolder_parentid. For each row it gets a UserDefinedFolderObject from the factory by folder
 * name and sets that object's database ids and logical parent before adding it as a child. A
 * shutdown signal stops the scan between rows.
 */
using System;
using dfsInterop.Server;
using renvaTix.Server.DataCollector;

using RemotingTypes;

using talsaTro;
using talsaTro.ErrorHandling;
using dfsSharp.Server.ADO.Tables;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
  /// <summary>
  /// Summary description for ReferencedResourcesObject.
  /// </summary>
  public class ReferencedResourcesObject : BaseObject, RemotingTypes.IReferencedResourcesObject
	{

    public static string ms_ObjectName = "Referenced Resources";

    public ReferencedResourcesObject(ObjectFactory owningFactory, Uri uri):base(owningFactory, uri)
		{    
		}

    protected override void CollectChildrenOfType(Type typeToCollect)
    {
      ObjectFactory factory = this.Factory;
      if(typeToCollect.IsAssignableFrom(typeof(UserDefinedFolderObject)))
      {
        using (PhysicalViewFolders folders = new PhysicalViewFolders())
        {
          // SelectFields appends each assignment, so both "pvfolder_name" and "pvfolder_id" are
          // selected here.
          folders.SelectFields = "pvfolder_name";
          folders.SelectFields = "pvfolder_id";
          // A null parent id marks a top-level folder, so nested folders are not collected here.
          folders.Criteria = String.Format("{0} is null", "pvfolder_parentid");

          folders.Query();
          while(!folders.IsEoF())
          {
            BaseObject child = factory.GetObject(new renvaTix.Server.DataCollector.Uri(typeof(UserDefinedFolderObject), folders.pvfolder_name));
            if(child != null)
            {
              // Force the backend since these are top level, no parent/grandparent
              ((UserDefinedFolderObject)child).DbParentId = 0;
              ((UserDefinedFolderObject)child).DbFolderId = folders.pvfolder_id;
              // The logical parent is this collection's Uri, while DbParentId 0 records that no
              // parent folder row exists.
              child.ParentId = Id; // my instance data
              AddChildOfType(typeToCollect, child);
            }
            if(Logging.IsShutdownSignaled())
            {
              throw new XApplicationShutdown();
            }
            folders.MoveNext();
          }
        }
      }
    }
	}
}
