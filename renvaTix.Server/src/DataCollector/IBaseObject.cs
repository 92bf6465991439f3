using renvaTix.Server.DataCollector.Filters;
using System;
using System.Collections;

namespace renvaTix.Server.DataCollector
{
    public interface IBaseObject
    {
        Uri Id { get; }
        String Name { get; }
        Uri ParentId { get; }
        BaseObjectBasicProperties BasicProperties { get; }

        ArrayList GetChildren(BaseObjectFilter filter);
        BaseObjectBasicProperties[] GetBasicPropertiesOfChildren(BaseObjectFilter filter);
        /// <summary>
        /// bRecursive is passed straight through, so the implementer decides how deep the search
        /// goes.
        /// </summary>
        ArrayList GetContainedTypes(bool bRecursive);

        IBaseObject NewChildObjectOfType(Type type, BaseProperty[] props);

        void DeleteResource();
        /// <summary>
        /// Takes only the child's Uri, not the child object itself.
        /// </summary>
        void RemoveChildReference(Uri childID);

        // Atomically get all or some of the properties for this object.
        // These will be based on the .NET attributes of 'BaseProperty'.
        String[] PropertyGroups { get; }
        BaseProperty[] GetProperties(String[] arrPropertyGroupNames);
        void SetProperties(BaseProperty[] arrProperties);
        
        // Get the station agent version.
        String AssemblyVersion { get; }
    }
}
