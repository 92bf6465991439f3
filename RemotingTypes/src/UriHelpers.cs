using System;

using talsaTro;
using talsaTro.ErrorHandling;

using renvaTix.Server;
using renvaTix.Server.DataCollector;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace RemotingTypes
{
    /// <summary>
    /// Encodes agent identities as "type|text" in address instance data; the agent side must use
    /// the same format.
    /// </summary>
    public sealed class UriHelpers
    {
        private UriHelpers()
        {
        }

        //NOTE: Both the SM and Agent sides need to use the same strings
        //So if this is changed they need to be changed in the Agent code as well.

        /// <summary>
        ///     creates a string that can be inserted into an Agent Uri
        /// </summary>
        /// <param name="eType">one of the supported agent types</param>
        /// <param name="strMachine">the machine name</param>
        /// <returns>string representing machine name and agent type</returns>
        public static string CreateAgentUriInstanceData(Enums.AgentType eType,
            string strMachine)
        {
            return CreateAgentUriInstanceData(Convert.ToInt32(eType), 
                strMachine);
        }

        /// <summary>
        ///     creates a string that can be inserted into an Agent Uri
        /// </summary>
        /// <param name="iType">integer identifying one of the supported agent types</param>
        /// <param name="strMachine">the machine name</param>
        /// <returns>string representing machine name and agent type</returns>
        public static string CreateAgentUriInstanceData(int iType,
            string strMachine)
        {
            // For agent type Server on machine FS1 this yields "2|FS1".
            return iType.ToString() + "|" + strMachine;
        }		        

        /// <summary>
        ///     This function will examine a Agent Uri and retrieve an 
        ///     agent type.  The actual agent type value is stored as the full
        ///     uri instance data.  The agent type is disgued as an integer.
        /// </summary>
        /// <param name="uri">Agent Uri</param>
        /// <returns>integer representing the agent type</returns>
        public static int GetInt32AgentTypeFromAgentUri(Uri uri)
        {
            // Splits at the first '|', so a machine name may itself contain '|'. Data with no
            // separator is read as type 0, which is Unknown.
            int index = uri.InstanceData.IndexOf("|");
            if (index == -1)
                return (int)Enums.AgentType.Unknown;
            // Throws FormatException if the text before the separator is not an integer.
            return Convert.ToInt32(uri.InstanceData.Substring(0, index));
        }

        /// <summary>
        /// Returns the agent type stored in an Agent Uri as an enum.
        /// </summary>
        /// <param name="uri">Uri to one of our AgentsObject servers</param>
        /// <returns>the agent type</returns>
        public static Enums.AgentType GetAgentTypeFromAgentUri(Uri uri)
        {
            // The cast does not check the value, so a number with no matching member passes
            // through unchanged.
            return(Enums.AgentType)GetInt32AgentTypeFromAgentUri(uri);
        }

        public static string GetMachineNameFromAgentUri(Uri uri)
        {
            // Returns null when there is no separator, so callers must handle a missing machine
            // name.
            int index = uri.InstanceData.IndexOf("|");
            if (index == -1)
                return null;

            return uri.InstanceData.Substring(index + 1);
        }

        #region Agent Type Uri 
        /// <summary>
        /// Method to cseate a data string for the Agent Type Uri's instance data.
        /// </summary>
        /// <param name="eType">Agent type</param>
        /// <param name="ePlatformType">Platform type</param>
        /// <returns>String to use for instance data of a Uri</returns>
        public static string CreateAgentTypeUriInstanceData(Enums.AgentType eType, Enums.PlatformType ePlatformType)
        {
            return CreateAgentTypeUriInstanceData( Convert.ToInt32(eType), Convert.ToInt32(ePlatformType));
        }

        /// <summary>
        /// Method to cseate a data string for the Agent Type Uri's instance data.
        /// </summary>
        /// <param name="iType">Agent type</param>
        /// <param name="iPlatformType">Platform type</param>
        /// <returns>String to for the instance data of a Uri</returns>
        public static string CreateAgentTypeUriInstanceData(int iType, int iPlatformType)
        {
            // For Replication on Linux this yields "3|16".
            return iType.ToString() + "|" + iPlatformType.ToString();
        }

        /// <summary>
        /// Method to decode and return the Agent type from the Uri instance data in an Agent Type Uri.
        /// </summary>
        /// <param name="uri">Uri to decode</param>
        /// <returns>integer representing the agent type</returns>
        /// 
        public static int GetInt32AgentTypeFromAgentTypeUri(Uri uri)
        {
            int index = uri.InstanceData.IndexOf("|");
            if (index == -1)
                return 0;
            return Convert.ToInt32(uri.InstanceData.Substring(0, index));
        }

        /// <summary>
        /// Method to decode and return the Agent type from the Uri instance data in an Agent Type Uri.
        /// </summary>
        /// <param name="uri">Uri to decode</param>
        /// <returns>Enum representing the agent type</returns>
        /// 
        public static Enums.AgentType GetAgentTypeFromAgentTypeUri(Uri uri)
        {
            return (Enums.AgentType)GetInt32AgentTypeFromAgentTypeUri(uri);
        }

        /// <summary>
        /// Method to decode and return the Platform type from the Uri instance data in an Agent Type Uri.
        /// </summary>
        /// <param name="uri">Uri to decode</param>
        /// <returns>Enum representing the platform type</returns>
        public static Enums.PlatformType GetPlatformTypeFromAgentTypeUri(Uri uri)
        {
            int index = uri.InstanceData.IndexOf("|");
            if (index == -1)
                return Enums.PlatformType.PlatformIdUnknown;
            // Throws FormatException if the text after the separator is not an integer; an
            // unmatched number is cast without a check.
            return (Enums.PlatformType)Convert.ToInt32(uri.InstanceData.Substring(index+1));
        }
        #endregion
    }
}
