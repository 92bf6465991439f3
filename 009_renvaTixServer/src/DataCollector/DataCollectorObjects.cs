using renvaTix.Server.DataCollector;

namespace renvaTix.Server.DataCollector
{
    public interface IWindowsDomainObject : IBaseObject, IMachineObjectContainer, IWindowsDomainGroupObjectContainer, IWindowsDomainUserObjectContainer, IActiveDirectoryGroupObjectContainer, IBaseContainer
    {
        [PropertyGroup("WindowsDomain")]
        string DnsName
        {
            get;
        }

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
        INamespaceRootObject AddRoot(string rootName);
    }

    public interface INamespaceRootObject : IBaseObject, INamespaceFolderObjectContainer, IBaseContainer
    {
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

    public interface INamespaceLinkObject : IBaseObject, INamespaceTargetObjectContainer, IBaseContainer
    {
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
        int AddSubFolder(string[] folders);
        INamespaceLinkObject AddLink(string linkName, string[] targets);
        int AddLink(string[] foldersAndLink, string[] targets);

        string FolderName 
        {
            get;
            set;
        }
    }
}

namespace renvaTix.Server.DataCollector
{
    // ************************************************
    //  Containers: I<X>Container collects children of type I<X>.
    // ************************************************
    public interface IMachineObjectContainer : IBaseContainer { }
    public interface IWindowsDomainGroupObjectContainer : IBaseContainer { }
    public interface IWindowsDomainUserObjectContainer : IBaseContainer { }
    public interface IActiveDirectoryGroupObjectContainer : IBaseContainer { }
    public interface IDirectoryObjectContainer : IBaseContainer { }
    public interface IFileObjectContainer : IBaseContainer { }
    public interface INamespaceRootObjectContainer : IBaseContainer { }
    public interface INamespaceFolderObjectContainer : IBaseContainer { }
    public interface INamespaceLinkObjectContainer : IBaseContainer { }
    public interface INamespaceTargetObjectContainer : IBaseContainer { }
}
