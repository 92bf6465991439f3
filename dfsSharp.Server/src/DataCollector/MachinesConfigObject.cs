/*
 * Exposes the configured machines as a collection object whose children come from the Machines
 * table, and removes a machine from the database. When a compatible child type is requested,
 * CollectChildrenOfType reads each machine_name row and asks the owning factory for a
 * MachineConfigObject keyed by that name. PurgeMachine turns the given Uri's instance data into a
 * network name through the NetworkNamesObject, passes that name to the delete stored procedure,
 * and on success reloads the legacy machine manager and this object. A shutdown signal is checked
 * before the query and after each row, so a long scan stops early.
 */
using System;

using dfsSharp.Server.ADO.Tables;

using talsaTro;
using talsaTro.ErrorHandling;

using renvaTix.Server.DataCollector;
using dfsSharp.Server.ADO;

using RemotingTypes;
using dfsInterop.Server;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
  /// <summary>
  /// Summary description for MachinesConfigObject.
  /// </summary>
	public class MachinesConfigObject : BaseObject, RemotingTypes.IMachinesConfigObject
	{
    public MachinesConfigObject(ObjectFactory owningFactory, Uri uri):base(owningFactory, uri)
		{
		}

    /// <summary>
    /// Adds children only when the requested type is MachineConfigObject or one of its base types;
    /// for any other type nothing is added.
    /// </summary>
    protected override void CollectChildrenOfType(Type typeToCollect)
    {
      if(Logging.IsShutdownSignaled())
      {
        throw new XApplicationShutdown();
      }
      // instantiate an child type, and add it to the child collection
      // iff it is the type of the child we are collecting
      if(typeToCollect.IsAssignableFrom(typeof(MachineConfigObject)))
      {
        BaseObject newMachineObj = null;
        ObjectFactory factory = this.Factory;
        using(Machines machines = new Machines())
        {
          machines.SelectFields = "machine_name";
          machines.Query();
          while(!machines.IsEoF())
          {
            newMachineObj = factory.GetObject(new Uri(typeof(MachineConfigObject), machines.Name));
            // A null from the factory is skipped, so a row with no matching object does not appear
            // as a child.
            if(newMachineObj != null)
            {
              AddChildOfType(typeToCollect, newMachineObj);
            }
            if(Logging.IsShutdownSignaled())
            {
              throw new XApplicationShutdown();
            }
            // The cursor advances only after the shutdown check, so a shutdown stops the loop
            // before the next row is read.
            machines.MoveNext();
          }
        }
      }
    }

    #region IMachinesConfigObject Members

    /// <summary>
    /// Returns false only when the stored procedure reports that nothing was deleted. Exceptions
    /// are logged and thrown again, and success reloads the machine manager and then this object.
    /// </summary>
    public bool PurgeMachine(Uri uri)
    {

      string funcName = "dfsSharp.Server.DataCollector.AgentsObject.PurgeMachine";

      string strNetName = null;
      INetworkNamesObject obj = null;
      LegacySubSystemsWrapper wrapper = null;

      try
      {
        obj = (INetworkNamesObject) Factory.GetObject(new Uri(typeof(NetworkNamesObject), NetworkNamesObject.ms_ObjectName ));
        // The network name, not the raw instance data, identifies the machine in the stored
        // procedure call and in every log message below.
        strNetName = obj.ResolveNetworkName(uri.InstanceData);
        Uri uriMachine = new Uri(typeof(MachineConfigObject), strNetName);

        // the stored proc does the delete
        // and informs us whether the delete was successful
    
        bool deleted = dfsSharp.Server.ADO.StoredProcedures.sx_Delete_Machines.Execute(strNetName);

        if(!deleted)
        {
          Logging.LogPrintf(0, Logging.LogSeverity.sevError, funcName + ": There was an error executing database record deletion for machine " + strNetName);
          return false;
        }
        else
        {
          // The reload and Refresh run only after the database delete has succeeded.
          wrapper = new LegacySubSystemsWrapper();
          wrapper.RefreshMachineManager();
          Refresh();
          return true;
        }

      }
      catch(AllatorApplicationException ex)
      {
        String strMsg = String.Format("{0}: Error purging machine {1}.\n {2} : {3}", 
                                    funcName, strNetName, ex.ToString(), ex.Message);
                                    
        Logging.LogPrintf(0, Logging.LogSeverity.sevError, strMsg);
        throw ex;
      } 
      catch (Exception e)
      {
        string masterMessage = String.Format("{0}: Error purging machine {1}.", funcName, strNetName);
        Logging.LogException(e, masterMessage);
        throw e;
      }



    }

    #endregion

    public static string ms_ObjectName = "Machines Configuration";
	}
}
