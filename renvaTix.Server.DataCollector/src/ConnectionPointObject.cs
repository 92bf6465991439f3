/*
 * Abstract base object, created from an owning factory and URI, that adds a settable parent name.
 */
namespace renvaTix.Server.DataCollector
{
    using System;

    public abstract class ConnectionPointObject : BaseObject, IBaseObject
    {
        protected string m_strParentName;

        public ConnectionPointObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri)
        {
        }

        /// <summary>
        /// Stores any value, null included, unchecked.
        /// </summary>
        public string ParentName { get => m_strParentName; set => m_strParentName = value; }
    }
}
