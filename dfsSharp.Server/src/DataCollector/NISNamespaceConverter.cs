using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using renvaTix.Server.DataCollector;
using talsaTro;
using dfsInterop.Server;
using dfsSharp.Server.ADO;
using dfsSharp.Server.ADO.StoredProcedures;
using dfsSharp.Server.ADO.Tables;

using Uri = renvaTix.Server.DataCollector.Uri;
using Path = talsaTro.Path;

namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// handles parsing an <automap> file
	/// </summary>
	// fileformat:
	//        /SERVER01/Share/FOLDER/LinkName 	Z:/ 
	//        /SERVER01/Share/FOLDER/OtherLink 	Z:/temp/ 
	//        /SERVER01/Share/FOLDER/OtherLink 	Z:/jobs/job_02/
	public class NISNamespaceConverter
	{
		// retrieves entire namespace as a flat format
		public static StringCollection NamespaceAsStringCollection(INamespaceRootObject sxRoot)
		{
			StringCollection parsedLines = new StringCollection();
			// The root folder's own name is never added, so every line starts with "/" followed by
			// the first subfolder.
			RecurseAndBuildLines("/", sxRoot.RootFolder, parsedLines, true);
			return parsedLines;
		}

		public static void Store(INamespaceRootObject sxRoot, string pathIn)
		{
			StringCollection linesFromNamespace = NamespaceAsStringCollection(sxRoot);
			ePathFormat eFormat = Path.GetFormat(pathIn);

			// if it's NFS, parse it out
			if(ePathFormat.UnixFQ == eFormat)
			{
				Path path = new Path(pathIn);
				Uri uriMachineName = new Uri(typeof(MachineConfigObject), path.Server);	
				MachineConfigObject machineConfig = (MachineConfigObject)dfsSharp.Server.RemotingServices.SxObjectFactoryServer.FactorySingleton.GetObject(uriMachineName);
				if(machineConfig == null)
				{
					throw new System.ApplicationException("Error getting MachineConfigObject for server " + path.Server);
				}
				// write the generated file out to machine
				if(false == NetUtilWrapper.WriteRemoteFile(path.Server,path.GetPath(ePathFormat.Unc),machineConfig.ShellUser,machineConfig.ShellPassword,machineConfig.PPKFile,machineConfig.ShellType,machineConfig.PlatformId,linesFromNamespace))
				{
					throw new System.ApplicationException("Error writing remote file " + pathIn);
				}

			}
			else if(ePathFormat.Unc != eFormat && ePathFormat.Unknown != eFormat) // local file
			{
				// Create for a new file, Truncate for an existing one, so an older, longer file
				// leaves no trailing lines.
				FileMode fileMode = FileMode.Create; //default
				if( File.Exists(pathIn) )
				{
					fileMode = FileMode.Truncate;
				}
				using(StreamWriter writer = new StreamWriter(File.Open(pathIn,fileMode)))
				{
					foreach(string str in linesFromNamespace)
					{
						writer.WriteLine(str);
					}
				}
			}
			else
			{
				throw new System.ApplicationException("Automap file must be specified as a file path" + pathIn);
			}

		}	// end of Store()

		private static void RecurseAndBuildLines(string fullFolderPath, INamespaceFolderObject folder, StringCollection lines, bool isRoot)
		{
			// check the children of the specified folder.  If it's a
			// folder, recurse.  If it's a link, add a line per target to the
			// collection
			IEnumerator children = BaseObjectHelpers.GetChildrenOfType(folder, typeof(INamespaceLinkObject));
			StringBuilder newFolderPath = new StringBuilder(fullFolderPath); 
			if(!isRoot)
			{
				newFolderPath.Append(folder.Name + "/"); // append next path
			}
			while(children.MoveNext())
			{
				// check child types
				if(children.Current is INamespaceFolderObject)
				{
					RecurseAndBuildLines(newFolderPath.ToString(), children.Current as INamespaceFolderObject, lines, false);
				}
				else if(children.Current is INamespaceLinkObject)
				{
					INamespaceLinkObject pLink = (INamespaceLinkObject)children.Current;
					IEnumerator oldTargets = BaseObjectHelpers.GetChildrenOfType(pLink, typeof(INamespaceTargetObject));
					// One line is produced per target, so a link with three targets yields three
					// lines sharing the same link path.
					while(oldTargets.MoveNext())
					{
						INamespaceTargetObject pOldTarget = (INamespaceTargetObject)oldTargets.Current;
						lines.Add(newFolderPath.ToString() + pLink.Name + "\t" + pOldTarget.Name);
					}
				}
				else
				{
					throw new System.ApplicationException("Unknown type contained in SxNamespace hierarchy");
				}
			}
		} // end of RecurseAndBuildLines()

		/// <summary>
		/// Lines starting with "#" and lines that do not split into two or three tokens are skipped
		/// without error.
		/// </summary>
		public static void Load(INamespaceRootObject sxRoot, string pathIn)
		{
			StringCollection linesFromFile = new StringCollection();
			ePathFormat eFormat = Path.GetFormat(pathIn);

			// if it's NFS, parse it out
			if(ePathFormat.UnixFQ == eFormat)
			{
				throw new System.ApplicationException("NFS names not supported yet");
			}
			if(ePathFormat.Unc != eFormat && ePathFormat.Unknown != eFormat) // otherwise, it's a local file
			{
				// read the entire file into a string collection
				using(StreamReader reader = new StreamReader(File.Open(pathIn,FileMode.Open)))
				{
					// Peek returns -1 at end of stream, so every line including a last one without
					// a newline is read.
					while(-1 != reader.Peek())
					{
						linesFromFile.Add(reader.ReadLine());
					}
				}
			}
			else
			{
				throw new System.ApplicationException("Automap file must be specified as a file path " + pathIn);
			}

			// walk across file contents
			foreach(string str in linesFromFile)
			{
				// if it's not commented out
				if(!str.StartsWith("#"))
				{
					// Splitting on each space or tab gives an empty token for every extra
					// separator, so two separators between the fields give three tokens and the
					// last token is still the target.
					string [] strTokens = str.Split(" \t".ToCharArray());
					int intTokenCount = strTokens.Length;
					if(intTokenCount == 2 || intTokenCount == 3)
					{
						// last token is the native path
						//source is all tokens except the native path token

						// create and bind folders in namespace first
						INamespaceFolderObject pCurFolder = sxRoot.RootFolder;
						string [] folderPath = strTokens[0].Split("/".ToCharArray());
						// The last path segment is the link name, so only the segments before it
						// become folders; empty segments from leading or doubled slashes are
						// skipped.
						for(int i=0; i<folderPath.Length-1; i++)
						{
							if( folderPath[i].Length > 0 )
							{
								// create next folder
								try
								{
									// A failed add is taken to mean the folder exists, and the
									// existing folder is looked up instead, so reloading the same
									// file reuses folders.
									pCurFolder = pCurFolder.AddSubFolder(folderPath[i]);
								}
								catch(Exception)
								{
									// probably already exists
									pCurFolder = (INamespaceFolderObject)BaseObjectHelpers.GetChildByTypeAndName(pCurFolder, typeof(INamespaceFolderObject), folderPath[i]);
								}
							}
						}

						// add the last thing in the path, the destination path
						string nativePath = strTokens[intTokenCount-1];
						string [] primaryTarget = new string [1];
						primaryTarget[0] = nativePath;
						string linkName = folderPath[folderPath.Length-1];
						// First add the basic folder/target
						try
						{
							// add link
							pCurFolder.AddLink(linkName, primaryTarget);
						}
						catch (Exception)
						{
							// already exists, so find folder and add another target to it
							INamespaceLinkObject linkObject = (INamespaceLinkObject)BaseObjectHelpers.GetChildByTypeAndName(pCurFolder, typeof(INamespaceLinkObject), linkName);
							linkObject.AddTarget(nativePath);
						}

					} // else not a item to process
				}
			} // end of foreach

		} // end of load

	}
}
