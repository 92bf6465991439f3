/*
 * Describes the collected network as a tree of IBaseObject interfaces: the entire network, the
 * Windows network, domains, machines, shares, users and groups, NFS exports, directories and
 * files, plus namespace roots, folders, links and targets. Which children a type may hold is
 * stated only by the empty I<X>ObjectContainer interfaces in its inheritance list, so changing a
 * list changes the allowed tree shape. Namespace types also add factory methods that create their
 * children directly.
 */
using renvaTix.Server.DataCollector;

namespace renvaTix.Server.DataCollector
{
    /// <summary>
    /// A domain can hold machines, domain users, domain groups and Active Directory groups
    /// directly, not only through its groups.
    /// </summary>
    public interface IWindowsDomainObject : IBaseObject, IMachineObjectContainer, IWindowsDomainGroupObjectContainer, IWindowsDomainUserObjectContainer, IActiveDirectoryGroupObjectContainer, IBaseContainer
    {
        [PropertyGroup("WindowsDomain")]
        string DnsName
        {
            get;
        }

        /// <summary>
        /// All six domain properties carry the same PropertyGroup tag, so they form one group named
        /// WindowsDomain.
        /// </summary>
        [PropertyGroup("WindowsDomain")]
        string FlatName
        {
            get;
        }
        [PropertyGroup("WindowsDomain")]
        string ForestName
        {
            get;
        }
        [PropertyGroup("WindowsDomain")]
        System.Guid Guid
        {
            get;
        }
        [PropertyGroup("WindowsDomain")]
        uint Flags
        {
            get;
        }
        [PropertyGroup("WindowsDomain")]
        bool ActiveDirectory
        {
            get;
        }
    }
    // ************************************************
    //  WindowsShareObject.
    // ************************************************
    public interface IWindowsShareObject : IBaseObject, IDirectoryObjectContainer, IFileObjectContainer, IBaseContainer
    {
        /// <summary>
        /// Hidden is in its own WindowsShare group, separate from the domain group.
        /// </summary>
        [PropertyGroup("WindowsShare")]
        bool Hidden
        {
            get;
        }
    }




    // ************************************************
    //  NamespaceRootObject.
    // ************************************************    
    public interface INamespaceRootsObject : IBaseObject, INamespaceRootObjectContainer, IBaseContainer
    {
        /// <summary>
        /// The roots object creates roots by name and returns the new root, which is its own child
        /// type.
        /// </summary>
        INamespaceRootObject AddRoot(string rootName);
    }

    public interface INamespaceRootObject : IBaseObject, INamespaceFolderObjectContainer, IBaseContainer
    {
        /// <summary>
        /// A root is reached through one RootFolder; the links and subfolders hang below that
        /// folder.
        /// </summary>
        INamespaceFolderObject RootFolder
        {
            get;
        }

        string RootName
        {
            get;
            set;
        }
    }

    public interface INamespaceTargetObject : IBaseObject
    {
        string Path
        {
            get;
            set;
        }

        bool Online
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Links hold targets, and targets hold no children.
    /// </summary>
    public interface INamespaceLinkObject : IBaseObject, INamespaceTargetObjectContainer, IBaseContainer
    {
        /// <summary>
        /// Each call adds one target path and returns it, so a link can have several targets.
        /// </summary>
        INamespaceTargetObject AddTarget(string path);

        string LinkName 
        {
            get;
            set;
        }
    }

    public interface INamespaceFolderObject : IBaseObject, INamespaceFolderObjectContainer, INamespaceLinkObjectContainer, IBaseContainer
    {
        INamespaceFolderObject AddSubFolder(string folderName);
        /// <summary>
        /// This overload takes a path of folder names as one array and returns an int instead of
        /// the new folder.
        /// </summary>
        int AddSubFolder(string[] folders);
        /// <summary>
        /// A link is created with all its target paths at once.
        /// </summary>
        INamespaceLinkObject AddLink(string linkName, string[] targets);
        /// <summary>
        /// The single array carries both the folder path and the link name, and an int is returned
        /// instead of the link.
        /// </summary>
        int AddLink(string[] foldersAndLink, string[] targets);

        string FolderName 
        {
            get;
            set;
        }
    }

    // ************************************************
    //  The network: entire network, Microsoft Windows network, machines, users and groups.
    // ************************************************
    public interface IEntireNetworkObject : IBaseObject, IMicrosoftWindowsNetworkObjectContainer, IBaseContainer
    {
    }

    /// <summary>
    /// This level sits between the entire network and the domains, so domains are reached only
    /// through it.
    /// </summary>
    public interface IMicrosoftWindowsNetworkObject : IBaseObject, IWindowsDomainObjectContainer, IBaseContainer
    {
    }

    /// <summary>
    /// Machines hold shares, local groups and users, and NFS exports, which makes both kinds of
    /// file tree start here.
    /// </summary>
    public interface IMachineObject : IBaseObject, IWindowsShareObjectContainer, IWindowsLocalGroupObjectContainer, IWindowsLocalUserObjectContainer, INFSExportObjectContainer, IBaseContainer
    {
        bool IsWorkstation
        {
            get;
        }
    }

    /// <summary>
    /// Domain groups can contain other domain groups, so the member tree can nest to any depth.
    /// </summary>
    public interface IWindowsDomainGroupObject : IBaseObject, IWindowsDomainGroupObjectContainer, IWindowsDomainUserObjectContainer, IMachineObjectContainer, IBaseContainer
    {
    }

    public interface IWindowsDomainUserObject : IBaseObject
    {
    }

    /// <summary>
    /// Active Directory groups can also nest inside each other and hold domain groups, users and
    /// machines.
    /// </summary>
    public interface IActiveDirectoryGroupObject : IBaseObject, IMachineObjectContainer, IWindowsDomainGroupObjectContainer, IWindowsDomainUserObjectContainer, IActiveDirectoryGroupObjectContainer, IBaseContainer
    {
    }

    public interface IWindowsLocalGroupObject : IBaseObject
    {
    }

    public interface IWindowsLocalUserObject : IBaseObject
    {
    }

    // ************************************************
    //  Connection points: NFS exports, directories, files.
    // ************************************************
    public interface INFSExportObject : IBaseObject, IDirectoryObjectContainer, IFileObjectContainer, IBaseContainer
    {
    }

    /// <summary>
    /// Directories contain directories and files, repeating the share and export layout below each
    /// level.
    /// </summary>
    public interface IDirectoryObject : IBaseObject, IDirectoryObjectContainer, IFileObjectContainer, IBaseContainer
    {
    }

    public interface IFileObject : IBaseObject
    {
    }
}

namespace renvaTix.Server.DataCollector
{
    // ************************************************
    //  Containers: I<X>Container collects children of type I<X>.
    // ************************************************
    public interface IMachineObjectContainer : IBaseContainer { }
    /// <summary>
    /// Each marker only extends IBaseContainer and adds no members.
    /// </summary>
    public interface IWindowsDomainGroupObjectContainer : IBaseContainer { }
    public interface IWindowsDomainUserObjectContainer : IBaseContainer { }
    public interface IActiveDirectoryGroupObjectContainer : IBaseContainer { }
    public interface IDirectoryObjectContainer : IBaseContainer { }
    public interface IFileObjectContainer : IBaseContainer { }
    public interface INamespaceRootObjectContainer : IBaseContainer { }
    public interface INamespaceFolderObjectContainer : IBaseContainer { }
    public interface INamespaceLinkObjectContainer : IBaseContainer { }
    public interface INamespaceTargetObjectContainer : IBaseContainer { }
    public interface IMicrosoftWindowsNetworkObjectContainer : IBaseContainer { }
    public interface IWindowsDomainObjectContainer : IBaseContainer { }
    public interface IWindowsShareObjectContainer : IBaseContainer { }
    public interface IWindowsLocalGroupObjectContainer : IBaseContainer { }
    public interface IWindowsLocalUserObjectContainer : IBaseContainer { }
    public interface INFSExportObjectContainer : IBaseContainer { }
    public interface INamespaceRootsObjectContainer : IBaseContainer { }
    public interface INetworkNamesObjectContainer : IBaseContainer { }
}
