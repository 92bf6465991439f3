/*
 * Represents a user-defined folder stored in the database and builds its subtree on demand. Its
 * children come from two database views: subfolders whose parent id equals this folder's
 * DbFolderId, and machines linked to this folder's id. Subfolders are created through the factory
 * and given their database ids here, so each subfolder's own query runs on the id set by its
 * parent. Every row loop checks for shutdown after each row.
 */
using System;

using dfsSharp.Server.ADO.Tables;

using renvaTix.Server.DataCollector;

using talsaTro;
using talsaTro.ErrorHandling;

using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharp.Server.DataCollector
{
        public class UserDefinedFolderObject :
                BaseObject,
                RemotingTypes.IUserDefinedFolderObject,
                RemotingTypes.IUserDefinedFolderObjectContainer,
                IMachineObjectContainer
        {
				internal int m_iDbFolderId;
				internal int m_iDbParentId;

                public UserDefinedFolderObject( ObjectFactory owningFactory,
                                               Uri uri )
                        : base( owningFactory,
                                uri )
                {
                        // The last backslash-separated segment of the instance data becomes the
                        // name; for example, A\B\C gives C. When there is no backslash, the name
                        // is left unchanged.
                        int nIndex = uri.InstanceData.LastIndexOf( "\\" );
                        if( nIndex != -1 )
                        {
                                m_strName = uri.InstanceData.Substring( nIndex + 1 );
                        }
                }

				public int DbParentId
				{
					get { return m_iDbParentId; }
					set { m_iDbParentId=value; }
				}

				public int DbFolderId
				{
					get { return m_iDbFolderId; }
					set { m_iDbFolderId=value; }
				}

                protected override void CollectChildrenOfType( Type typeToCollect )
                {
                        BaseObject Object = null;
                        ObjectFactory Factory = this.Factory;

                        //recursive UserDefinedFolderObject
                        if( typeToCollect.IsAssignableFrom( typeof( UserDefinedFolderObject ) ) )
						{
							using( dfsSharp.Server.ADO.Tables.PhysicalViewFoldersWithFullNameView rs = new dfsSharp.Server.ADO.Tables.PhysicalViewFoldersWithFullNameView() )
							{
								// A DbFolderId of 0 produces the criteria pvfolder_parentid is
								// null, which selects top-level folders. A value such as 42
								// produces pvfolder_parentid = 42.
								rs.Criteria = System.String.Format ( "{0} {1} {2}", "pvfolder_parentid", (DbFolderId!=0)?"=":"is", (DbFolderId!=0)?DbFolderId.ToString():"null" );
								rs.SelectFields = "pvfolder_fullname";
								rs.SelectFields = "pvfolder_id";
								rs.Query();
								while( !rs.IsEoF() )
								{
									// Each row's full path becomes the Uri instance data, which
									// the constructor cuts down to its last segment for the
									// display name.
									Object = Factory.GetObject( new Uri( typeof( UserDefinedFolderObject ),
																																			rs.pvfolder_fullname ) ); 
									if( Object != null )
									{
											((UserDefinedFolderObject)Object).DbParentId = this.DbFolderId;
											((UserDefinedFolderObject)Object).DbFolderId = rs.pvfolder_id;
											Object.ParentId = this.Id;
											AddChildOfType( typeToCollect, Object );
									}

									// Check, if our shutdown signal was raised. In this case
									// an exception will be thrown and the node will leave safe
									// immediatelly
									if( Logging.IsShutdownSignaled() )
									{
											throw new XApplicationShutdown();
									}

									// Advancing the cursor is what ends the loop; without it, the
									// same row would be read forever.
									rs.MoveNext();
								}
							}
						}


						//MachineObject (on dfsadmin level!)
						if( typeToCollect.IsAssignableFrom( typeof( MachineObject ) ) )
						{
							using( dfsSharp.Server.ADO.Tables.PhysicalViewFoldersNetMachinesView rs = new dfsSharp.Server.ADO.Tables.PhysicalViewFoldersNetMachinesView() )
							{
								// Machines are matched on this folder's own id; for example,
								// DbFolderId 7 gives pvfolder_id=7.
								rs.Criteria = String.Format( "{0}={1}", "pvfolder_id", DbFolderId );
								rs.Query();
								while( !rs.IsEoF() )
								{
									// Each machine is requested from the factory by the node name
									// read from the view.
									Object = Factory.GetObject( new Uri( typeof( MachineObject ), rs.fsnode_name ) ); 
									if( Object != null )
									{
										AddChildOfType( typeToCollect, Object );
									}


									// Check, if our shutdown signal was raised. In this case
									// an exception will be thrown and the node will leave safe
									// immediatelly
									if( Logging.IsShutdownSignaled() )
									{
											throw new XApplicationShutdown();
									}

									rs.MoveNext();
								}
							}
						}


                }

        }
}
