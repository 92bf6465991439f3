using System;
using System.Collections;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using renvaTix.Server.NetworkManagement;

using talsaTro;
using talsaTro.NetUtils;
using talsaTro.ErrorHandling;



namespace renvaTix.Server.DataCollector
{
    /// <summary>
    /// A domain node whose properties are fetched lazily through DomainInfo and cached. Its
    /// children are users, groups, machines and directory containers, taken from LDAP when the
    /// domain is AD and otherwise from WinNT or NetServerEnum.
    /// </summary>
    public class WindowsDomainObject : BaseObject, renvaTix.Server.DataCollector.IWindowsDomainObject 
    {
        #region Ctor
        // Ctor, just calls parent ctor
        public WindowsDomainObject(ObjectFactory owningFactory, Uri uri) : base(owningFactory, uri) 
        {

            // NOP
        }
        #endregion

        #region Public Properties

        // The DnsName derived from this objects Name property
        public string DnsName {
            get { 
                // Each getter triggers the lazy lookup. If the lookup fails, the field's default
                // is returned: null, Guid.Empty, 0 or false.
                CollectProperties();

                return m_strDnsName;
            }
        }

        // The flat name of this domain
        public string FlatName {
            get {
                CollectProperties();

                return m_strFlatName;
            }
        }

        // Forest name of this domain
        public string ForestName {
            get {
                CollectProperties();

                return m_strForestName;
            }
        }

        // GUID identifying this domain uniquely
        public Guid Guid {
            get {
                CollectProperties();

                return m_Guid;
            }
        }

        // Flags of this domain
        public uint Flags {
            get {
                CollectProperties();

                return m_flags;
            }
        }

        // Is this an Active Directory Domain
        public Boolean ActiveDirectory {
            get {
                CollectProperties();

                return m_bActiveDirectory;	
            }
        }

        #endregion

        #region Public Methods

        // Collect our children of the given type: domain users, domain groups,
        // machines and AD containers
        protected override void CollectChildrenOfType(Type typeToCollect) {
            // Shutdown is checked before any directory or network work starts, so a pending
            // shutdown aborts collection with XApplicationShutdown instead of an empty result.
            if(Logging.IsShutdownSignaled()) 
            {
                throw new XApplicationShutdown();
            }


            // A requested type matches every category it is assignable from, so asking for a
            // common base type collects users, groups, machines and containers in one call. Each
            // child is added under the requested type, not its concrete type.
            ArrayList baseObjects;
            StringCollection sc;

            // get domain users
            if(typeToCollect.IsAssignableFrom(typeof(WindowsDomainUserObject))) {
                // When a lookup fails, nothing is added for that category, but the other
                // categories still run.
                if(GetDomainUsers(out sc)) {
                    CreateBaseObjects(typeof(WindowsDomainUserObject), TimeSpan.MaxValue, sc, out baseObjects);
                    // The bool result of CreateBaseObjects is not checked. After an exception,
                    // outputArray still holds the objects created before it.
                    if(baseObjects != null) {
                        foreach(BaseObject o in baseObjects)  {
                            AddChildOfType(typeToCollect, o);
                        }	
                    }	
                }	
            }


            // get ntdomain groups
            if(typeToCollect.IsAssignableFrom(typeof(WindowsDomainGroupObject))) {
                if(GetDomainGroups(out sc)) {
                    CreateBaseObjects(typeof(WindowsDomainGroupObject), TimeSpan.MaxValue, sc, out baseObjects);
                    if(baseObjects != null) {
                        foreach(BaseObject o in baseObjects)  {
                            AddChildOfType(typeToCollect, o);
                        }	
                    }	
                }	
            }

            // get machines
            if(typeToCollect.IsAssignableFrom(typeof(MachineObject))) {
                GetDomainMachines(typeToCollect);
            }

            // get AD groups
            if(typeToCollect.IsAssignableFrom(typeof(ActiveDirectoryGroupObject))) {
                GetActiveDirectoryGroups(typeToCollect);
            }

        } // CollectChildrenOfType


        // Collect all properties of this object
        protected override bool CollectProperties() {
            // The same shutdown check runs before taking the lock, so every property access during
            // shutdown throws.
            if(Logging.IsShutdownSignaled())
            {
                throw new XApplicationShutdown();
            }

            // Every property getter calls this method, so the first access does the DomainInfo
            // lookup and later ones return the cached fields. The lock keeps concurrent first
            // accesses from running the lookup twice.
            lock(this) {
                if(!m_bHavePropertiesBeenCollected) {
                    string strMethodName = "dfsSharp.Server.DataCollector.WindowsDomainObject.CollectProperties"; 
                    string strMessage    = String.Format("{0}: Error retrieving children of object {1} type {2}", strMethodName, Name, GetType().Name);
                    try {
                        // Get the info
                        DomainInfo dinfo = new DomainInfo();
                        dinfo.GetInfo(Name);

                        // Set our members accordingly
                        m_strDnsName            = dinfo.GetDNSName();
                            m_strFlatName = dinfo.GetFlatName();
                            m_strForestName = dinfo.GetDomainForestName();
                            m_strControllerAddress = dinfo.GetDomainControllerAddress();
                            m_Guid = dinfo.GetGuid();
                            m_flags = dinfo.GetFlags();
                            m_bActiveDirectory = dinfo.IsActiveDirectoryDomain();
                            // This flag is set only after all fields are assigned. If the lookup
                            // throws, the flag stays false and the next access retries. Until then
                            // the fields hold their defaults, so ActiveDirectory reads false and
                            // the child listings take the WinNT path.
                            m_bHavePropertiesBeenCollected = true;
                        }
                        catch(System.ApplicationException) 
                        {
                            // An ApplicationException is only noted at NOTICE severity, while any
                            // other exception is logged with its details. In both cases the flag
                            // stays false.
                            Logging.LogPrintf(0, Logging.LogSeverity.NOTICE, strMessage);
                        }
                        catch(Exception e) {
                            Logging.LogException(e, strMessage);
                        }
                    }
					
                return m_bHavePropertiesBeenCollected;	
            }

        } // CollectProperties

        protected override void ResetCollectionStatus() {
            // Only the flag is cleared. The cached fields keep their old values until the next
            // property access fetches them again.
            m_bHavePropertiesBeenCollected = false;
        }
        #endregion

        #region Internal Methods

        //internal helper, creates array of objects of given type
        private bool CreateBaseObjects(Type oType, 
                              System.TimeSpan TTL,
                              StringCollection oInputArray,
                              out ArrayList outputArray) {

            string strMethodName = "dfsSharp.Server.DataCollectorWindowsDomainObject.CreateBaseObjects";
            BaseObject oBase = null;
            outputArray = null;

            try {
                // The capacity is preset to the input count, which is the largest the output can
                // be.
                outputArray = new ArrayList(oInputArray.Count);

                ObjectFactory factory = Factory;
                foreach(string s in oInputArray) {		    
                    oBase = factory.GetObject(new Uri(oType, s));
                    // Names for which the factory returns null are skipped, so the output can be
                    // shorter than the input.
                    if(oBase != null) {
                        oBase.ParentId = Id;
                        if(oType == typeof(MachineObject)) {
                            ((MachineObject)(oBase)).DomainName = this.Name;
                        }
                        outputArray.Add(oBase);
                    }
                }

                return true;
            }
            catch(Exception e) {
                string strMessage = String.Format("{0}: Error creating child base objects for object: {1}  of type {2}", strMethodName, Id, oType.ToString());
                Logging.LogException(e, strMessage);
            }

            return false;		
        } // CreateBaseObjects


        // Retrieves domain users 
        private bool GetDomainUsers(out StringCollection outputArray) {
            string strMethodName = "dfsSharp.Server.DataCollectorWindowsDomainObject.GetDomainUsers";
            outputArray = new StringCollection();

            try {
                // Get users from Active Directory......if its AD
                bool bOK = false;
                // The directory search is tried first. If this is not an AD domain, or anything in
                // the block throws, bOK stays false and the WinNT listing below runs instead.
                if(ActiveDirectory) {
                    try {
                        String ldapPath = GetLdapString();

                        // bind to the specified domain; the entry, the searcher and the results hold
                        // the search's directory connection, which the result entries share, until
                        // they are disposed
                        using (DirectoryEntry entry = new DirectoryEntry(ldapPath))
                        // create a searcher to find users
                        using (DirectorySearcher mySearcher = 
                            new DirectorySearcher(entry)) {

                            // search for all objects of object class 'person'
                            mySearcher.Filter = "(objectclass=person)";

                            // search only this single domain
                            mySearcher.SearchScope = System.DirectoryServices.SearchScope.OneLevel;

                            // execute the search
                            // OneLevel returns only objects directly under the domain root, not
                            // entries inside containers or organizational units below it. In the AD
                            // schema, computer derives from user, which derives from person, so the
                            // person filter also matches computer accounts.
                            using (SearchResultCollection searchResults = mySearcher.FindAll()) {

                                // enumerate the collection of SearchResult entries
                                // & handle the result
                                foreach (SearchResult matchingEntry in searchResults) {
                                    DirectoryEntry model = matchingEntry.GetDirectoryEntry();

                                    // extract some values from the result
                                    String sAMAccountName = Name + "\\" + model.Properties["sAMAccountName"][0];
                                    outputArray.Add(sAMAccountName);
                                }
                            }
                        }
                    
                        // signal where we are
                        bOK = true;
                    }
                    catch(Exception e) {
                        string strMessage = String.Format("{0}: Error retrieving domain {1} users collection for object: {2}", strMethodName, Name, Id);
                        Logging.LogException(e, strMessage);
                    }
                }

                // NO AD or AD was not accessible.....use NT 
                if(!bOK) {
                    // The WinNT provider lists the domain's direct children of every class, and
                    // the filter below keeps only users.
                    string ADsPath = "WinNT://" + Name;
                    Stubs.DirectoryServices.DirectoryEntry DomainDE = new Stubs.DirectoryServices.DirectoryEntry(ADsPath);
        
                    try {
                        // iterate over children of given DomainDE
                        foreach (Stubs.DirectoryServices.DirectoryEntry de in DomainDE.Children) {		
                            // The SchemaClassName comparison is exact and case-sensitive, so only
                            // children of class User are kept.
                            if (de.SchemaClassName.Equals("User")) {
                                string fqUserName = Name + "\\" + de.Name;
                                outputArray.Add(fqUserName);
                            }
                        }
                    }
                    finally {
                        // deallocate resources held by DomainDE
                        if(DomainDE != null)
                        {
                            DomainDE.Dispose();
                        }
                    }
                }

                // Returns true whenever either source succeeded. It returns false only when the
                // WinNT listing itself throws, and the caller then adds no users.
                return true;
            }
            catch(Exception e) {
                string strMessage = String.Format("{0}: Error retrieving domain {1} users collection for object: {2}", strMethodName, Name, Id);
                Logging.LogException(e, strMessage);
            }

            return false;
        } // GetDomainUsers


        // Retrieves domain groups
        private bool GetDomainGroups(out StringCollection outputArray) {
            string strMethodName = "dfsSharp.Server.DataCollectorWindowsDomainObject.GetDomainGroups";
            outputArray = new StringCollection();

            try {
                // Use Active Directory if its available, if not its NT Domains
                bool bOK = false;
                if(ActiveDirectory) {

                    // First try AD, if that fails, fallback on NT 
                    try {
                        String ldapPath = GetLdapString();

                        // bind to the specified domain; the entry, the searcher and the results hold
                        // the search's directory connection, which the result entries share, until
                        // they are disposed
                        using (DirectoryEntry entry = new DirectoryEntry(ldapPath))
                        // create a searcher to find groups
                        using (DirectorySearcher mySearcher = 
                            new DirectorySearcher(entry)) {

                            // search for all objects of object class 'group'
                            mySearcher.Filter = "(objectclass=group)";

                            // search only this single domain
                            mySearcher.SearchScope = System.DirectoryServices.SearchScope.OneLevel;

                            // execute the search
                            using (SearchResultCollection searchResults = mySearcher.FindAll()) {

                                // enumerate the collection of SearchResult entries
                                // & handle the result
                                foreach (SearchResult matchingEntry in searchResults) {
                                    DirectoryEntry model = matchingEntry.GetDirectoryEntry();

                                    // extract some values from the result
                                    String sAMAccountName = Name + "\\" + model.Properties["sAMAccountName"][0];
                                    outputArray.Add(sAMAccountName);
                                }
                            }
                        }

                        // signal where we are
                        bOK = true;
                    }
                    catch(Exception e) {
                        string strMessage = String.Format("{0}: Error retrieving group collection from ActiveDirectory for object: {1}", strMethodName, Name, Id);
                        Logging.LogException(e, strMessage);
                    }
                }


                // In the unfortunate event that we don't have AD or it was not accessible fall back on NT
                if(!bOK) {
                    string ADsPath = "WinNT://" + Name;
                    Stubs.DirectoryServices.DirectoryEntry DomainDE = new Stubs.DirectoryServices.DirectoryEntry(ADsPath);
        
                    try {
                        // iterate over children of given DomainDE
                        foreach (Stubs.DirectoryServices.DirectoryEntry de in DomainDE.Children) {		
                            // As with users, only children whose SchemaClassName is exactly
                            // "Group" are kept.
                            if (de.SchemaClassName.Equals("Group")) {
                                string fqGroupName = Name + "\\" + de.Name;
                                outputArray.Add(fqGroupName);
                            }
                        }
                    }
                    finally {
                        // deallocate resources held by DomainDE
                        if(DomainDE != null)
                        {
                            DomainDE.Dispose();
                        }
                    }
                }

                // Returns true whenever either source succeeded, and false only when the WinNT
                // listing throws.
                return true;
            }
            catch(Exception e) {
                string strMessage = String.Format("{0}: Error retrieving group collection from ActiveDirectory for object: {1}", strMethodName, Name, Id);
                Logging.LogException(e, strMessage);
            }

            return false;	
        } // GetDomainGroups


        // Retrieves domain machines
        private void GetDomainMachines(Type typeToCollect) {
            string strMethodName = "dfsSharp.Server.DataCollectorWindowsDomainObject.GetDomainMachines";

            try {
                ObjectFactory factory = Factory;

                // Machines are added directly as they are found, not returned in a list, so a
                // failure partway leaves the children already added in place.
                bool bOK = false;
                if(ActiveDirectory) {
                    try {
                        String ldapPath = GetLdapString();

                        // bind to the specified domain; the entry, the searcher and the results hold
                        // the search's directory connection, which the result entries share, until
                        // they are disposed
                        using (DirectoryEntry entry = new DirectoryEntry(ldapPath))
                        // create a searcher to find computers
                        using (DirectorySearcher mySearcher = 
                            new DirectorySearcher(entry)) {

                            // search for all objects of object class 'computer'
                            mySearcher.Filter = "(objectclass=computer)";

                            // search only this single domain
                            mySearcher.SearchScope = System.DirectoryServices.SearchScope.OneLevel;

                            // execute the search
                            using (SearchResultCollection searchResults = mySearcher.FindAll()) {

                                // enumerate the collection of SearchResult entries
                                // & handle the result
                                foreach (SearchResult matchingEntry in searchResults) {
                                    DirectoryEntry model = matchingEntry.GetDirectoryEntry();
                                    // The name attribute is used rather than sAMAccountName, which for
                                    // computer accounts carries a trailing $.
                                    object name = model.Properties["name"][0];
                                    BaseObject oBase = factory.GetObject(new Uri(typeof(MachineObject), name));
                                    if(oBase != null) {
                                        // The factory is expected to return a MachineObject for a
                                        // MachineObject Uri. Any other type throws here, which ends the
                                        // directory pass and sends collection to the NetServerEnum path.
                                        MachineObject machineObject = (MachineObject)(oBase);
                                        machineObject.ParentId = Id;
                                        machineObject.DomainName = Name;
                                        AddChildOfType(typeToCollect, oBase);
                                    }
                                }
                            }
                        }

                        // signal where we are
                        bOK = true;
                    }
                    catch(Exception e) {
                        string strMessage = String.Format("{0}: Error retrieving machine collection from ActiveDirectory for object: {1}", strMethodName, Name, Id);
                        Logging.LogException(e, strMessage);
                    }
                }

                if(!bOK) {
                    int iTotalEntries = 0,
                    iTotalRead    = 0;

                    // In the unfortunate event active directory was not available, use NT Domains

                    // loop while there is still more work todo
                    do {
                        // Level 101 fills SERVER_INFO_101 records. A prefmaxlen of -1 asks the API
                        // to allocate as much as the whole list needs. A null server name runs the
                        // enumeration on the local computer for the domain given in Name.
                        IntPtr ptr_Info = new IntPtr();

                        // call the DLL to enum the servers using info level 101,
                        // asking for all server types
                        int result = talsaTro.NetUtils.Win32API.NetServerEnum(
                            null, 
                            101,
                            out ptr_Info,
                            -1,
                            ref iTotalRead,
                            ref iTotalEntries,
                            Win32API.SV_TYPES.SV_TYPE_ALL,
                            Name,
                            IntPtr.Zero);

                        // NetServerEnum returns 234 (ERROR_MORE_DATA) when not every entry fit in
                        // the buffer. Those entries are still processed, as is any call that read
                        // at least one entry.
                        if(result == 0 || result == 234 || iTotalRead > 0) {

                            // start of the first SERVER_INFO_101 entry in the buffer
                            long iter = ptr_Info.ToInt64();

                            // iterate over the number we were returned creating structures
                            // and then pointing to the next array member
                            for (int i=0; i<iTotalRead; i++) {

                                // address stable, create structure at ptr "iter" and then
                                // move pointer SERVER_INFO_101Size to next array offset
                                Win32API.SERVER_INFO_101 si = (Win32API.SERVER_INFO_101)Marshal.PtrToStructure(
                                  new IntPtr(iter),
                                  typeof(Win32API.SERVER_INFO_101));

                                BaseObject obj = factory.GetObject(new Uri(typeof(MachineObject), si.sv101_name));
                                if(obj != null) {
                                    MachineObject machine = (MachineObject)(obj);
                                    machine.ParentId = Id;
                                    machine.DomainName = Name;
                                    // Only this NetServerEnum path fills Win32ServerInfo101.
                                    // Machines found through the directory leave it unset.
                                    machine.Win32ServerInfo101 = si;
                                    AddChildOfType(typeToCollect, obj);
                                }	

                                // Entries lie back to back, so entry i starts at the buffer start
                                // plus i times the marshalled size of SERVER_INFO_101.
                                iter += Marshal.SizeOf(si);
                            }
                        }

                        // NetServerEnum allocates this buffer, and it is freed on every pass,
                        // whether the call succeeded or not. PtrToStructure has already copied
                        // each entry into a managed struct, so the MachineObject keeps valid data
                        // after the free.
                        Win32API.NetApiBufferFree(ptr_Info);
			
                    } while(iTotalRead < iTotalEntries && iTotalRead != 0);
                }
            }
            catch(Exception e) {
                string strMessage = String.Format("{0}: Error retrieving machine collection from NetServerEnum for object: {1}", strMethodName, Name, Id);
                Logging.LogException(e, strMessage);
            }

        }


        // Retrieves AD groups and containers for this domain if its AD
        private void GetActiveDirectoryGroups(Type typeToCollect) {
            try {
                ObjectFactory factory = Factory;

                // Non-AD domains get no containers here, and there is no WinNT fallback.
                if(ActiveDirectory) {
                    String ldapPath = GetLdapString();

                    // bind to the specified domain; the entry, the searcher and the results hold
                    // the search's directory connection, which the result entries share, until
                    // they are disposed
                    using (DirectoryEntry entry = new DirectoryEntry(ldapPath))
                    // create a searcher to find the groups and OU's
                    using (DirectorySearcher mySearcher = 
                        new DirectorySearcher(entry)) {

                        // search for all objects of object we want (any true object, not user, machine, group)
                        mySearcher.Filter = "(|(objectclass=container)(objectclass=organizationalUnit)(objectclass=builtinDomain))";

                        // search only this single domain
                        mySearcher.SearchScope = System.DirectoryServices.SearchScope.OneLevel;

                        // execute the search
                        using (SearchResultCollection searchResults = mySearcher.FindAll()) {

                            // enumerate the collection of SearchResult
                            // create the group and then add it to the collection
                            foreach (SearchResult matchingEntry in searchResults) {
                                // The entry's ADsPath serves as the child's identity.
                                BaseObject oBase = factory.GetObject(new Uri(typeof(ActiveDirectoryGroupObject), matchingEntry.GetDirectoryEntry().Path));
                                if(oBase != null) {
                                    oBase.ParentId = Id;
                                    AddChildOfType(typeToCollect, oBase);
                                }
                            } // foreach SearchResult
                        }
                    }
                } // ActiveDirectory
            }
            catch(Exception e) {
                string strMessage = String.Format("Error retrieving Active Directory Information for domain {0} for object: {1}", Name, Id);
                Logging.LogException(e, strMessage);
            }
        } // GetActiveDirectoryGroups


        // Converts the domain name to the required LDAP syntax
        private string GetLdapString() {
            string domainString = null;

            if(ActiveDirectory) {
                String sDelim = ".";
                char[] delimiter = sDelim.ToCharArray();
                String[] splitStrings=null;
                splitStrings = DnsName.Split(delimiter);
                domainString = "LDAP://" + m_strControllerAddress.TrimStart('\\') + "/";
                for(int i=0; i<splitStrings.GetLength(0); i++) {
                    if(i != 0)  {
                        domainString += ", ";
                    }
                    domainString = string.Format("{0}DC={1}", domainString, splitStrings[i]);
                }
            }

            return domainString;
        }
        #endregion

        #region Internal fields
        internal string m_strDnsName;
        internal string m_strForestName;
        internal string m_strFlatName;
        internal string m_strControllerAddress;
        internal Guid m_Guid;
        internal uint m_flags;
        internal Boolean m_bActiveDirectory;
        #endregion
    }
}
