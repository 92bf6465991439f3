namespace renvaTix.Server.DataCollector
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.DirectoryServices;
    using System.Runtime.Remoting.Lifetime;
    using renvaTix.Server.DataCollector.Filters;
    using talsaTro;

    /// <summary>
    /// The abstract class from which all objects representing a management object on the 
    /// server are derived.
    /// </summary>
    public abstract class BaseObject :
        System.MarshalByRefObject,
        IBaseObject,
        ISupersedable
    {
        #region Member Variables

        /// <summary>
        /// The name of the object.
        /// </summary>
        protected string m_strName;

        /// <summary>
        /// Cached list of property group names, built once on first read of PropertyGroups and then
        /// reused for the life of the object.
        /// </summary>
        private string[] m_PropertyGroups;

        /// <summary>
        /// The ID of the object.
        /// </summary>
        protected Uri m_Uri;

        /// <summary>
        /// The ID of the object's parent.
        /// </summary>
        protected Uri m_UriParent;

        /// <summary>
        /// Supersded status of the object.
        /// </summary>
        protected bool m_Superseded;

        private ObjectFactory m_ObjectFactory;

        private Object m_oPropertiesLock = new Object();
        private Hashtable m_CollectedChildren = new Hashtable();

        /// <summary>
        /// Indicates if the object's properties have been collected from the underlying
        /// source.
        /// </summary>
        protected bool m_bHavePropertiesBeenCollected = false;

        /// <summary>
        /// TimeSpan.MinValue marks that no override was set, so InitializeLifetimeService keeps the
        /// default lease.
        /// </summary>
        private TimeSpan m_tsInitialLeaseTimeOverride = TimeSpan.MinValue;
        #endregion

        #region IBaseObject

        /// <summary>
        /// Constructs a new object.
        /// </summary>
        /// <param name="factory"></param>
        public BaseObject(ObjectFactory factory , Uri uri )
        {
            m_Uri = uri; 
            // The name starts out as the instance part of the id. Subclasses that override Name
            // read their stored name instead.
            m_strName = uri.InstanceData;
            m_ObjectFactory = factory ;
        }

        /// <summary>
        /// The object's Id.
        /// </summary>
        public virtual Uri Id 
        {
            get { return m_Uri; }
            set { m_Uri = value; }
        }

        /// <summary>
        /// The object's name.
        /// </summary>
        public virtual string Name 
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// The key of this object's parent. May be null if this object has no parent.
        /// </summary>
        public virtual Uri ParentId 
        {
            get { return m_UriParent; }
            set { m_UriParent = value; }
        }

        /// <summary>
        /// The basic properties for this object. These properties are collected without 
        /// forcing a refresh of the underlying resources used by the object.
        /// </summary>
        public virtual BaseObjectBasicProperties BasicProperties
        {
            get
            {
                BaseObjectBasicProperties bop = new BaseObjectBasicProperties();

                bop.Name = Name;
                bop.ID = Id;
                bop.ParentID = ParentId;

                // Fetches the object through the factory by id rather than returning this, so the
                // result is whatever instance the factory holds for this id.
                bop.Object = Factory.GetObject(Id);

                return bop;
            }
        }

        /// <summary>
        /// Retrieves all known children of this object. This method will force a 
        /// collection of underlying child resources if they havent been collected already.
        /// </summary>
        /// <param name="filter">A filter that ensures only a subset of children are returned.</param>
        /// <returns>All known objects of the current instance that match the given filter.</returns>
        public virtual ArrayList GetChildren(BaseObjectFilter filter)
        {
            ArrayList alChildren = new ArrayList(10); // Default to 10 childen
            SortedList sl;

            // Lock the child cache for the whole walk, so that collecting one type and reading its
            // list happen as one step against Refresh, which clears the cache under the same lock.
            lock (m_CollectedChildren.SyncRoot)
            {

                // Only direct child types are walked here. Grandchildren are not collected.
                foreach (Type t in GetContainedTypes(false))
                {
                    if (filter == null || IsTypeAllowed(filter, t) == true)
                    {
                        // Children of a type are collected the first time that type is asked for.
                        // After that the cached list is used until Refresh clears it.
                        if (m_CollectedChildren.ContainsKey(t) == false)
                        {
                            CollectChildrenOfType(t);
                        }

                        // The entry can still be missing after collection if the subclass added no
                        // child of that type.
                        sl = (SortedList)m_CollectedChildren[t];
                        if (sl != null)
                        {
                            if (filter == null)
                            {
                                // We were not passed a filter. So give us everything.
                                for (int i = 0; i < sl.Count; i++)
                                {
                                    Uri u = (Uri)sl.GetByIndex(i);

                                    // Each child is resolved again through the factory from its
                                    // stored id. The cache holds ids, not objects.
                                    IBaseObject iboNew = m_ObjectFactory.GetObject(u, true);
                                    alChildren.Add(iboNew);
                                }
                            }
                            else
                            {
                                // We were handed a filter. So check the child to see if it matches.
                                for (int i = 0; i < sl.Count; i++)
                                {
                                    Uri u = (Uri)sl.GetByIndex(i);

                                    IBaseObject iboTemp = m_ObjectFactory.GetObject(u, true);
                                    bool bEvalResult = filter.Evaluate(iboTemp);
                                    if (bEvalResult == false)
                                    {
                                        alChildren.Add(iboTemp);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return alChildren;
        }

        /// <summary>
        /// Returns an array of all known children's basic properties. This method will force a 
        /// collection of underlying child resources if they havent been collected already.
        /// </summary>
        /// <param name="filter">A filter that ensures only a subset of children are returned.</param>
        /// <returns>All known objects of the current instance that match the given filter.</returns>
        public virtual BaseObjectBasicProperties[] GetBasicPropertiesOfChildren(BaseObjectFilter filter)
        {
            ArrayList alChildren = GetChildren(filter);
            // An empty array, never null, is returned when there are no children.
            BaseObjectBasicProperties[] bop = new BaseObjectBasicProperties[0];
            if (alChildren != null && alChildren.Count > 0)
            {
                bop = new BaseObjectBasicProperties[alChildren.Count];
                for (int i = 0; i < alChildren.Count; i++)
                {
                    bop[i] = new BaseObjectBasicProperties();
                    // Every element must be a BaseObject for these casts to succeed.
                    bop[i].ID = ((BaseObject)alChildren[i]).Id;
                    bop[i].Name = ((BaseObject)alChildren[i]).Name;
                    bop[i].ParentID = ((BaseObject)alChildren[i]).ParentId;
                    bop[i].Object = (IBaseObject)alChildren[i];
                }
            }

            return bop;
        }

        /// <summary>
        /// Returns a list of all the contained object types.
        /// </summary>
        /// <param name="bRecursive">
        /// Indicates if we are to apply a recursive filter - in other words, include the
        /// contained types of any contained types.
        /// </param>
        /// <returns></returns>
        public virtual ArrayList GetContainedTypes(bool bRecursive)
        {
            ArrayList Result = new ArrayList();
            // Containment is worked out from the marker interfaces this type implements. See
            // GetContainedTypesFor.
            BaseObject.GetContainedTypesFor(this.GetType(), bRecursive, Result);
            return Result;
        }

        /// <summary>
        /// Returns an instance of an object which is contained within this object.
        /// </summary>
        /// <param name="type">The type of the object to return.</param>
        /// <param name="props">The relevant key to return the object.</param>
        /// <returns>An instance of the contained object.</returns>
        public virtual IBaseObject NewChildObjectOfType(Type type, BaseProperty[] props)
        {
            ArrayList alContainedTypes = new ArrayList();
            GetContainedTypesFor(this.GetType(), false, alContainedTypes);

            bool bIsContained = false;

            foreach (Type tempType in alContainedTypes)
            {
                // Accepts the requested type when it is the contained type itself or a base or
                // interface of it. For example, asking for IBaseObject matches
                // INamespaceFolderObject.
                if (type.IsAssignableFrom(tempType))
                {
                    bIsContained = true;
                    break;
                }
            }

            if (bIsContained == false)
            {
                throw new talsaTro.ErrorHandling.AllatorApplicationException(
                    string.Format(
                    "Type {0} is not a valid child of type {1}",
                    type.ToString(),
                    this.GetType().ToString())
                    );
            }

            // Subclasses supply the new id. The base version throws, so a type without an override
            // cannot create children this way.
            Uri uriResult = GetIdForNewChildOfType(type, props);
            BaseObject boRes = Factory.GetObject(uriResult);
            // Set the parent before setting properties, so that SetProperties and Commit already
            // see the link to this parent.
            boRes.ParentId = this.Id;

            if (props != null && props.Length > 0)
                boRes.SetProperties(props);

            // Add the child to the cache only when that type has already been collected. Otherwise
            // the next GetChildren reads it from the source along with the rest.
            if (m_CollectedChildren.ContainsKey(type) == true)
            {
                AddChildOfType(type, boRes);
            }
            // Broadcast only after the child is committed and recorded, so listeners can fetch it
            // straight away.
            Factory.BroadcastMessage(new ObjectAddedMessage(boRes.Id, boRes.ParentId));
            return boRes;
        }

        /// <summary>
        /// Refreshes this objects collected properties and children.
        /// </summary>
        /// <returns>Returns TRUE if refreshed. Otherwise false.</returns>
        public bool Refresh()
        {
            // Clear the property state before dropping the children, so both are collected again
            // on the next access.
            ResetCollectionStatus();
            lock (m_CollectedChildren.SyncRoot)
            {
                m_CollectedChildren.Clear();
            }
            return true;
        }

        /// <summary>
        /// Deletes the underlying resource that this object represents.
        /// </summary>
        public void DeleteResource()
        {
            // Delete the resource first. If that throws, the parent still lists the child and no
            // delete message is sent.
            DeleteUnderlyingResource();
            ResetCollectionStatus();
            if (ParentId != null)
            {
                // The parent is reached through the factory and must be resolvable from ParentId
                // for the reference to be removed.
                BaseObject boParent = this.Factory.GetObject(ParentId);
                boParent.DeleteReferenceToChildObject(this);
            }
            Factory.BroadcastMessage(new ObjectDeletedMessage(this.Id));
        }

        /// <summary>
        /// Removes the reference to the child whose id was passed. This method is not intended
        /// to delete the reference to the child. Instead, it removes the reference to the child
        /// because the child object has already been deleted. So this method just ensures that 
        /// all references to the child are removed from this parent.
        /// </summary>
        /// <param name="childID"></param>
        public void RemoveChildReference(Uri childID)
        {
            // Looks the child up by id only to get an object for DeleteReferenceToChildObject,
            // which works from the child's Id.
            BaseObject child = Factory.GetObject(childID);
            DeleteReferenceToChildObject(child);
            Factory.BroadcastMessage(new ObjectReferenceRemovedMessage(this.Id,child.Id));   

        }

        /// <summary>
        /// Adds a child reference to an existing object. This method is not intended
        /// to add the reference to the child. Instead, it adds the reference to the child
        /// because the child object has already been created and is live. So this method just ensures 
        /// that the child's reference is added to this parent.
        /// </summary>
        /// <param name="t">Type.</param>
        /// <param name="childID">Child ID.</param>
        public void AddChildReference(Type t,Uri childID)
        {
            // Does nothing when this type has not been collected yet, because the next collection
            // picks the child up from the source.
            if (m_CollectedChildren.ContainsKey(t))
            {
                SortedList sl = (SortedList)m_CollectedChildren[t];

                try
                {
                    // Entries are keyed by the id's string form, so adding the same child twice
                    // leaves a single entry.
                    if (sl != null && !sl.Contains(childID.ToString()))
                        sl.Add(childID.ToString(), childID);
                }
                catch { }
            }
        }

        #endregion

        #region IPropertyCollection

        /// <summary>
        /// Property groups define and collect properties on demand. All properties
        /// of the object can be collected individually, however using PropertyGroups
        /// all properties are initially collected, but you can then choose to display
        /// only a subset.
        /// </summary>
        public string[] PropertyGroups
        {
            get
            {
                lock (PropertyCollectionSync)
                {
                    // The groups are worked out by reflection once and then cached. The lock keeps
                    // two callers from building the list at the same time.
                    if (m_PropertyGroups == null)
                    {
                        ArrayList alGroupNames = new ArrayList();

                        Type t = this.GetType();
                        PropertyInfo[] pi = t.GetProperties();

                        try
                        {
                            PropertyGroupAttribute pga;
                            Attribute[] arrAttributes;
                            for (int i = 0; i < pi.Length; i++)
                            {
                                PropertyInfo temp = pi[i];
                                // Only attributes declared on the property itself are read
                                // (inherit is false). A property can carry several groups, and
                                // each group name is kept once, in the order first seen.
                                arrAttributes = Attribute.GetCustomAttributes(temp, typeof(PropertyGroupAttribute), false);
                                if (arrAttributes != null && arrAttributes.Length > 0)
                                {
                                    for (int j = 0; j < arrAttributes.Length; j++)
                                    {
                                        pga = (PropertyGroupAttribute)arrAttributes[j];
                                        if (alGroupNames.Contains(pga.PropertyGroupName) == false)
                                            alGroupNames.Add(pga.PropertyGroupName);
                                    }
                                }
                            }

                            // With no grouped properties the array stays unallocated, the loop
                            // below does not run, and the getter returns null.
                            if (alGroupNames.Count > 0)
                                m_PropertyGroups = new string[alGroupNames.Count];

                            int x = 0;
                            foreach (string strGroup in alGroupNames)
                            {
                                m_PropertyGroups[x] = strGroup;
                                x++;
                            }

                        }
                        catch (System.Exception e)
                        {
                            talsaTro.Logging.LogExceptionEx(e);
                            throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
                        }
                    }

                    return m_PropertyGroups;
                }
            }
        }

        /// <summary>Returns all properties for a given property group.</summary>
        /// <param name="arrPropertyGroupNames">
        /// All properties defined by the array of property groups that are provided.
        /// </param>
        public BaseProperty[] GetProperties(string[] arrPropertyGroupNames)
        {
            lock (PropertyCollectionSync)
            {
                /* Specialize the search down to those properties of this child class. */
                Type t = this.GetType();
                // Only public properties are found by GetProperties(), even though the binding
                // flags used for the call below also allow non-public ones.
                PropertyInfo[] pi = t.GetProperties();

                Hashtable htResults = new Hashtable();
                ArrayList alPropertyGroupNames = new ArrayList();
                BaseProperty[] bpPropertyResults = null;

                // A null or empty list of group names means every grouped property is returned.
                if (arrPropertyGroupNames != null)
                    alPropertyGroupNames.AddRange(arrPropertyGroupNames);

                try
                {
                    for (int i = 0; i < pi.Length; i++)
                    {
                        /*
                            * Now try to locate only those properties that have the 
                            * propertygroup attribute.
                            */

                        PropertyInfo temp = pi[i];
                        Attribute[] arrAttributes = Attribute.GetCustomAttributes(temp, typeof(PropertyGroupAttribute), false);
                        if (arrAttributes != null && arrAttributes.Length > 0)
                        {
                            for (int j = 0; j < arrAttributes.Length; j++)
                            {
                                PropertyGroupAttribute pga = (PropertyGroupAttribute)arrAttributes[j];

                                /*
                                    * Check that the property group is one we are looking for. If we don't
                                    * have any requested groups, then just grab everything.
                                    */
                                string strGroup = pga.PropertyGroupName;
                                if (alPropertyGroupNames.Count == 0 || alPropertyGroupNames.Contains(strGroup) == true)
                                {
                                    // A property in several requested groups is reported once,
                                    // under the first matching group found.
                                    if (htResults.ContainsKey(temp.Name) == false)
                                    {
                                        /*
                                        * Now get the value of this property, set its value in the 
                                        * AllatorProperty object, and add it to our list. 
                                        */

                                        object oReturn = t.InvokeMember(
                                            temp.Name,
                                            (BindingFlags.GetProperty | BindingFlags.DeclaredOnly |
                                                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                                            null,
                                            this,
                                            null);

                                        BaseProperty bcpTemp = new BaseProperty();
                                        bcpTemp.GroupName = strGroup;
                                        bcpTemp.PropertyName = temp.Name;
                                        bcpTemp.Value = oReturn;
                                        Attribute[] arrPropertyWritable = Attribute.GetCustomAttributes(temp, typeof(PropertyWritableAttribute), false);
                                        // A property counts as writable only when it carries
                                        // PropertyWritableAttribute on its own declaration.
                                        bcpTemp.Writable = (arrPropertyWritable.Length > 0) ? true : false;

                                        htResults.Add(temp.Name, bcpTemp);
                                    }
                                }
                            }

                            bpPropertyResults = new BaseProperty[htResults.Values.Count];
                            int x = 0;
                            foreach (BaseProperty bcpTemp in htResults.Values)
                            {
                                bpPropertyResults[x] = bcpTemp;
                                x++;
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    talsaTro.Logging.LogExceptionEx(e);
                    throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
                }

                // Null when no property of this type carries a PropertyGroupAttribute.
                return bpPropertyResults;
            }
        }

        /// <summary>Sets the given properties, then commits once.</summary>
        /// <param name="arrProperties">An array of properties to set on the object.</param>
        public void SetProperties(BaseProperty[] arrProperties)
        {
            lock (PropertyCollectionSync)
            {
                // Collect the current values before writing, so a lazy collection cannot later
                // overwrite the values being set.
                PropertyCollectionDriver();
                Type t = this.GetType();
                try
                {
                    foreach (BaseProperty bp in arrProperties)
                    {
                        // Every property must be writable. The first read-only one aborts the
                        // whole set, then Rollback runs and the exception is rethrown.
                        if (IsPropertyWritable(bp.PropertyName) == false)
                            throw new talsaTro.ErrorHandling.ReadOnlyPropertySpecifiedException(
                                "You can not change the writable value of the property " + bp.PropertyName + " on object " + this.Id.ToString());

                        /*
                            * Now set this property's value on this object.
                            */

                        object[] oa = new object[1];
                        oa[0] = bp.Value;

                        // Each value must fit the property's type. A mismatch throws from
                        // InvokeMember and goes through the rollback path below.
                        t.InvokeMember(bp.PropertyName,
                            (BindingFlags.SetProperty | BindingFlags.DeclaredOnly |
                                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                            null,
                            this,
                            oa);
                    }

                    try
                    {
                        // Commit runs once, after all values are set, so the values are stored
                        // together.
                        this.Commit();
                    }
                    catch(System.Exception e)
                    {
                        throw new talsaTro.ErrorHandling.ObjectCommitOperationException(this.Id.ToString(), e);
                    }
  
                }
                catch (System.Exception e)
                {
                    try
                    {
                        // A failed rollback is only logged, so that the original error is the one
                        // reported.
                        this.Rollback();
                    }
                    catch (System.Exception rollbackException)
                    {
                    talsaTro.Logging.LogExceptionEx(rollbackException);
                    }

                    // Clear the collection state so that the next read reloads from the source
                    // rather than using values left half set.
                    ResetCollectionStatus();
                    talsaTro.Logging.LogExceptionEx(e);
                    throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
                }
            }
        }

        /// <summary>Reports the writeability of a property.</summary>
        /// <param name="strPropertyName">The name of the property.</param>
        public virtual bool IsPropertyWritable(string strPropertyName)
        {
            Type t = this.GetType();
            PropertyInfo[] pi = t.GetProperties();

            try
            {
                for (int i = 0; i < pi.Length; i++)
                {

                    PropertyInfo temp = pi[i];
                    // The match is exact and case-sensitive. An unknown name returns false, so
                    // SetProperties rejects it as read-only.
                    if (temp.Name.Equals(strPropertyName))
                    {
                        Attribute[] arrPropertyWritable = Attribute.GetCustomAttributes(temp, typeof(PropertyWritableAttribute), false);
                        if (arrPropertyWritable != null && arrPropertyWritable.Length > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                talsaTro.Logging.LogExceptionEx(e);
                throw new talsaTro.ErrorHandling.AllatorApplicationException(e);
            }

            return false;
        }

        #endregion

        #region ISupersedable

        /// <summary>
        /// The assembly version for this object.
        /// </summary>
        public string AssemblyVersion { get { return (System.Reflection.Assembly.GetExecutingAssembly().FullName); } }

        /// <summary>
        /// Indicates if this object has been superseded (replaced by the object under its resolved name); SupersedableCtx then rejects calls to it.
        /// </summary>
        public bool IsSuperseded { get { return m_Superseded; } set { m_Superseded = value; } }

        #endregion

        /// <summary>
        /// Synchronizes calls to PropertyCollectionDriver, CollectChildrenOfType and 
        /// CollectProperties. This can be used to block all other operations
        /// if an override of a method locks this object.
        /// </summary>
        public Object PropertyCollectionSync
        {
            // One lock object per instance. Subclass code that holds it blocks property reads and
            // writes on this object.
            get { return m_oPropertiesLock; }
        }

        #region Protected Method

        /// <summary>
        /// Checks if the object's properties have been collected. If not
        /// they are collected by a call to CollectProperties.
        /// </summary>
        protected void PropertyCollectionDriver()
        {
            lock (PropertyCollectionSync)
            {
                if (m_bHavePropertiesBeenCollected == false
                )
                {
                    // The flag takes whatever CollectProperties returns, so a false result makes
                    // the next access collect again.
                    m_bHavePropertiesBeenCollected = CollectProperties();
                }
            }
        }

        /// <summary>
        /// A virtual method implemented by sub classes of this type. This methods is 
        /// called whenever an attempt is made to access a property value of the 
        /// underlying resource. this allows for a "just-in-time" collection of underlying
        /// properties. For example, a File subclass of BaseObject would use this method to
        /// check the underlying file on disk for it size, owner, last access times, etc.
        /// </summary>
        protected virtual bool CollectProperties()
        {
            // Determine if the app is shutting down.
            if ( talsaTro.Logging.IsShutdownSignaled())
            {
                throw new talsaTro.ErrorHandling.XApplicationShutdown();
            }

            return true;
        }

        /// <summary>
        /// Used by subclasses to collect children of the child type passed. NOTE A
        /// PARENT SHOULD NOT CALL THIS METHOD DIRECTLY. CALL TO OBJECT'S GetChildren
        /// </summary>
        /// <param name="childType">Type.</param>
        protected virtual void CollectChildrenOfType(Type childType)
        {

        }

        /// <summary>
        /// Clears the property collection flags and causes all properties to be 
        /// collected again during the next call to CollectProperties.
        /// </summary>
        protected virtual void ResetCollectionStatus()
        {
            
        }

        /// <summary>
        /// Adds the id of the given child to the collected children of the given type.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="bo"></param>
        protected virtual void AddChildOfType(Type t, BaseObject bo)
        {
            // Creates the per-type list on first use. It is a SortedList keyed by the id string,
            // so children are listed in key order.
            if (m_CollectedChildren.ContainsKey(t) == false)
            {
                m_CollectedChildren.Add(t, new SortedList());
            }
            SortedList sl = (SortedList)m_CollectedChildren[t];

            try
            {
                // A duplicate id is ignored. The catch also drops any other failure to add,
                // leaving the cache without that child.
                if (sl != null && !sl.Contains(bo.Id.ToString()))
                    sl.Add(bo.Id.ToString(), bo.Id);
            }
            catch { }
        }

        /// <summary>
        /// This method is used by NewChildObjectOfType to determine the new child object.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="props"></param>
        /// <returns></returns>
        protected virtual Uri GetIdForNewChildOfType(Type type,BaseProperty[] props)
        {
            throw new talsaTro.ErrorHandling.AllatorApplicationException("BaseObject.GetIdForNewChildOfType() is not implemented");
        }

        /// <summary>
        /// This method is used by the DeleteResource method to delete the underlying resource.
        /// </summary>
        protected virtual void DeleteUnderlyingResource()
        {
        }

        /// <summary>
        /// Removes all references to the given object from this object.
        /// </summary>
        /// <param name="boChild"></param>
        internal virtual void DeleteReferenceToChildObject(BaseObject boChild)
        {
            foreach (SortedList sl in m_CollectedChildren.Values)
            {
                try
                {
                    // The child is removed from every type's list, since the caller does not say
                    // which type it was cached under.
                    sl.Remove(boChild.Id.ToString());

                }
                catch { }
            }
        }

        /// <summary>
        /// Recursive driver that fills the list of contained child object types.
        /// </summary>
        /// <param name="t">Current type being analyzed.</param>
        /// <param name="ContainedTypes">List being filled.</param>
        /// <param name="bRecursive">Recursive stop flag.</param>
        public static void GetContainedTypesFor(Type t,bool bRecursive,ArrayList ContainedTypes)
        {
            // A type contains another when it implements an IBaseContainer interface whose name
            // ends in "Container". Removing that word gives the contained type. For example,
            // INamespaceFolderObjectContainer gives INamespaceFolderObject.
            foreach(Type type in t.GetInterfaces())
            {
                Type bcTemp = typeof(IBaseContainer);
                string containerConstant = "Container";
                int index = type.AssemblyQualifiedName.LastIndexOf(containerConstant);
                if(bcTemp.IsAssignableFrom(type) && index != -1)
                {
                    string reflectableTypeName = type.AssemblyQualifiedName;
                    // The cut is made in the assembly-qualified name, so the stripped name still
                    // resolves to the same assembly through Type.GetType.
                    reflectableTypeName = reflectableTypeName.Remove(index,containerConstant.Length);
                    Type reflectableType = Type.GetType(reflectableTypeName);
                    // An unresolvable name is skipped. The Contains check also stops recursion
                    // when a type contains itself, as a folder holds folders.
                    if(reflectableType != null && !ContainedTypes.Contains(reflectableType))
                    {
                        ContainedTypes.Add(reflectableType);
                        if (bRecursive)
                        {
                            BaseObject.GetContainedTypesFor(reflectableType, bRecursive, ContainedTypes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the given type passes the include and exclude types of the filter.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsTypeAllowed(renvaTix.Server.DataCollector.Filters.BaseObjectFilter filter, Type t)
        {
            bool bResult = false;

            // A filter with neither list set allows every type.
            if ((filter.ExcludeTypes.Count == 0) && (filter.IncludeTypes.Count == 0))
            {
                bResult = true;
            }
            else if (filter.ExcludeTypes.Contains(t))
            {
                bResult = false;
            }
            else if (filter.IncludeTypes.Contains(t))
            {
                bResult = true;
            }
            else
            {
                // Lastly the only thing left to test is if the filter is satisfied
                // by looking for implemented interfaces.

                ArrayList al = new ArrayList();
                BaseObject.GetContainedTypesFor(t, true, al);

                foreach (Type tIncludeFilter in filter.IncludeTypes)
                {
                    foreach (Type tType in al)
                    {
                        if (tIncludeFilter.IsAssignableFrom(tType))
                        {
                            bResult = true;
                            break;   
                        }
                    }
                }
            }

            return bResult;
        }

        public virtual void Commit()
        {
        }

        public virtual void Rollback()
        {
            // Reloads the stored values over any unsaved edits. It locks on this, the same lock
            // the subclasses' Commit and CollectProperties take.
            lock (this)
            {
                this.ResetCollectionStatus();
                this.CollectProperties();
            }
        }

        protected ObjectFactory Factory { get { return m_ObjectFactory; } }

        #endregion

        #region MarshalByReferenceObject
        /// <summary>
        /// The amount of time this object waits to be contacted by a remote process before releasing itself.
        /// </summary>
        public TimeSpan InitialLeaseTimeOverride
        {
            get { return m_tsInitialLeaseTimeOverride; }
            set { m_tsInitialLeaseTimeOverride = value; }
        }

        /// <summary>
        /// Overrides the default lease behavior of happening by default after 5 minutes of inactivity.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            // The override only applies while the lease is still Initial, so it must be set before
            // the object is first marshalled.
            if (lease.CurrentState == LeaseState.Initial && m_tsInitialLeaseTimeOverride != TimeSpan.MinValue)
            {
                lease.InitialLeaseTime = m_tsInitialLeaseTimeOverride;
            }
            return lease;
        }
        #endregion MarshalByReferenceObject
    }
}
