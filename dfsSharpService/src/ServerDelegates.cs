/*
 * Wraps native agent and reporting calls for managed callers. Each string argument is copied into
 * unmanaged memory and handed to a native Module function as a raw pointer, and that memory is
 * released in a finally block. A negative native return code means failure: cancelling a job
 * throws on it, while dropping a database returns false. The platform check compares a probe
 * result against one PlatformType value.
 */
using System;
using static RemotingTypes.Enums;
using System.Runtime.InteropServices;
using talsaTro.ErrorHandling;
using RemotingTypes.ErrorHandling;

internal partial class ServerDelegates
{
    static private Object ms_SNMPLock = new Object();

    /// <summary>
    /// cancel an agent job
    /// </summary>
    /// <param name="eAgentType"></param>
    /// <param name="jobID"></param>
    public static unsafe void AgentManagementCancelJob(AgentType eAgentType, 
                                                    String strServername, 
                                                    Int32 jobID,
                                                    Int32 timeoutInSeconds)
    {
        // Context prefix used in both the thrown exception and the log message.
        String str = "ServerDelegates::AgentManagementCancelJob";
        IntPtr pServername= new IntPtr();
        Int32 handlingError = 0;
        try
        {
            // Copies the name into COM task memory as a null-terminated UTF-16 string, so the
            // native side can read it as UInt16*.
            pServername = Marshal.StringToCoTaskMemUni(strServername);
            // The signed arguments are cast to unsigned, so a jobID or timeout of -1 arrives as
            // 4294967295.
            handlingError = Module.RemotingAgentManagementCancelJob((uint)eAgentType,(UInt16*)pServername.ToPointer(), (UInt32)jobID, (UInt32)timeoutInSeconds);

            // The (uint) cast on the error code keeps its bits, so -1 is reported as 4294967295.
            if (handlingError < 0) 
                throw new AgentManagementException(str, 
                                                  strServername, 
                                                  eAgentType, 
                                                  AgentOperation.CancelJob, 
                                                  (uint)handlingError);
        }
        catch (AllatorApplicationException)
        {
            // Exceptions of this type pass through unlogged and unwrapped; any other exception is
            // logged and wrapped below.
            throw;
        }
        catch (Exception e)
        {
            System.Text.StringBuilder strLogMsg = new System.Text.StringBuilder();
            strLogMsg.AppendFormat("{0}: Error trying to cancel job on server {1}",str, strServername);
            talsaTro.Logging.LogException(e, strLogMsg.ToString());
            // Wrapping the exception gives callers a single exception type to catch from this
            // method.
            throw new AllatorApplicationException(e);
        }
        finally
        {
            // Runs on success and on every exception path; the zero check skips the free when
            // allocation never happened.
            if (pServername != IntPtr.Zero)
                Marshal.FreeCoTaskMem(pServername);
        }   // end of finally block
    } // end of AgentManagementCancelJob method
    
    /// <summary>
    ///     drops the database given the name
    /// </summary>
    /// <param name="strDbName"></param>
    /// <returns></returns>
    [return : MarshalAs(UnmanagedType.U1)]
    public static unsafe bool DropReportingDatabaseMethod(String strDbName) 
    {
        String str = "ServerDelegates::DropDatabaseMethod";
        IntPtr pDbName = new IntPtr();
        bool    bIsSendMessageSuccessful = false;
        Int32   handlingError = 0;
        try
        {
            pDbName = Marshal.StringToCoTaskMemUni(strDbName);
            handlingError = Module.ReportMesgMgrDropDatabase((UInt16*)pDbName.ToPointer());

            // A negative code yields false here instead of an exception.
            if (handlingError < 0) bIsSendMessageSuccessful = false;
            else                bIsSendMessageSuccessful = true;

        }
        catch (AllatorApplicationException)
        {
            throw;
        }
        catch (Exception e)
        {
            System.Text.StringBuilder strLogMsg = new System.Text.StringBuilder();
            strLogMsg.AppendFormat("{0}: Error trying to drop database '{1}'",str, strDbName);
            talsaTro.Logging.LogException(e, strLogMsg.ToString());
            // Unexpected exceptions are logged and swallowed, so the caller only sees false.
            bIsSendMessageSuccessful = false;
        }
        finally
        {
            if (pDbName != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pDbName);
                // Clearing the pointer after the free keeps it from referring to released memory.
                pDbName = new IntPtr(0);
            }
        }   // end of finally block
        return bIsSendMessageSuccessful;
    } // end of DropReportingDatabaseMethod method
    
    /// <summary>
    /// Determines whether the given machine is a NetApp filer
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool LegacySubSystemsWrapperIsMachineNetAppFiler(String strMachineName)
    {
        // True only when the probe returns exactly PlatformIdNetAppFiler.
        return (LegacySubSystemsWrapperNetProbeMachine(strMachineName) == (int)PlatformType.PlatformIdNetAppFiler);
    }
}
