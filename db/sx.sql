-- The server's database "sx" for MariaDB: every table, view and stored procedure that the table and
-- procedure classes of dfsSharp.Server (src/ADO) and renvaTix.Server.DataCollector (nsTables.cs, nsProcedures.cs,
-- NamespaceFoldersTable.cs) name, and the statements of their callers use.
-- Column types give the CLR types of the classes' fields (INT Int32, BIGINT Int64, BOOL Boolean,
-- DATETIME DateTime, CHAR(36) Guid, VARCHAR/TEXT String).
-- Every procedure ends with OUT return_value INT, its result code (0 = success), which
-- talsaTro.ADO.NStoredProcedure appends to each call. Procedure parameters carry the column names,
-- so the bodies name columns through their table.
-- Run: mariadb < db/sx.sql (drops and creates the database).

DROP DATABASE IF EXISTS sx;
CREATE DATABASE sx CHARACTER SET utf8mb4;
USE sx;

-- ---------------------------------------------------------------- machines, agents, settings

CREATE TABLE Machines (
	machine_id INT AUTO_INCREMENT PRIMARY KEY,
	machine_name VARCHAR(255) NOT NULL,
	machine_isreplagentdeployable BOOL,
	machine_triedtodeploy BOOL,
	machine_isimpossibletodeploy BOOL,
	machine_sploink TEXT,
	machine_extendedinfo TEXT,
	machine_filesystemssupported INT,
	machine_SNMPcommunity VARCHAR(255),
	machine_hostingfiler VARCHAR(255),
	machine_lastmodificationtime DATETIME,
	machine_userdecideplatformid INT,
	machine_ischangejournalenabled BOOL,
	machine_throttlescheduleweekdaystart BIGINT,
	machine_throttlescheduleweekdayend BIGINT,
	machine_throttlescheduleweekdaybusinesshourvalue INT,
	machine_throttlescheduleweekdaynonbusinesshourvalue INT,
	machine_throttlescheduleweekendstart BIGINT,
	machine_throttlescheduleweekendend BIGINT,
	machine_throttlescheduleweekendbusinesshourvalue INT,
	machine_throttlescheduleweekendnonbusinesshourvalue INT,
	machine_shelltype INT,
	machine_nfsuserid INT,
	machine_nfsgroupid INT,
	machine_ppkfile VARCHAR(1024)
);

CREATE TABLE Agents (
	type INT NOT NULL,
	agents_machine VARCHAR(255) NOT NULL,
	agents_version VARCHAR(255),
	agents_username VARCHAR(255),
	agents_servername VARCHAR(255),
	agents_amIallowedToTalk BOOL,
	agents_AmITheOwner BOOL,
	agents_status INT,
	agents_brandvalue INT,
	agents_listenport INT,
	agents_DateInstalled DATETIME,
	agents_LastHealthCheck DATETIME,
	agents_eventrecordid INT,
	agents_role INT,
	agents_GUID VARCHAR(64),
	agents_platformtype INT,
	PRIMARY KEY (type, agents_machine)
);

CREATE TABLE AgentTypes (
	Type INT NOT NULL,
	defaultlistenport INT,
	defaultuser VARCHAR(255),
	PlatformType INT NOT NULL
);

-- The agent types' defaults that AgentsObject and ConfigurationObject read: the server agent
-- (Type 2) and the replication agent (Type 3), with the listen ports the code falls back to.
-- AgentTypeObject updates a row by its Type alone, so each type has one row.
INSERT INTO AgentTypes (Type, defaultlistenport, defaultuser, PlatformType) VALUES
	(2, 6001, '', 10),
	(3, 6002, '', 10);

CREATE TABLE Configuration (
	config_name VARCHAR(255) PRIMARY KEY,
	config_type VARCHAR(255),
	config_value TEXT
);

CREATE TABLE VaultedCredentials (
	vaulted_name VARCHAR(255) PRIMARY KEY
);

-- ---------------------------------------------------------------- reports and schedules

CREATE TABLE ReportScheduleGroups (
	report_schedule_group_id INT AUTO_INCREMENT PRIMARY KEY,
	report_schedule_group_name VARCHAR(255),
	report_schedule_group_prebatch VARCHAR(1024),
	report_schedule_group_postbatch VARCHAR(1024),
	report_schedule_group_last_start_time DATETIME,
	report_schedule_group_last_end_time DATETIME,
	report_schedule_group_next_run_time DATETIME
);

CREATE TABLE ScheduleGroups (
	schedgrp_id INT AUTO_INCREMENT PRIMARY KEY,
	schedgrp_enabled BOOL,
	schedgrp_uid CHAR(36)
);

CREATE TABLE Link_ReportScheduleGroup_ScheduleGroup (
	report_schedule_group_id INT NOT NULL,
	schedgrp_id INT NOT NULL,
	PRIMARY KEY (report_schedule_group_id, schedgrp_id)
);

CREATE TABLE Schedules (
	schedule_id INT AUTO_INCREMENT PRIMARY KEY,
	schedgrp_id INT NOT NULL,
	sched_index INT,
	sched_frequency INT,
	sched_modifier INT,
	sched_startdatetime DATETIME,
	sched_enddate DATETIME,
	sched_duration INT,
	sched_cancel BOOL,
	sched_repeat BOOL,
	sched_repeatfrequency INT,
	sched_repeatmodifier INT
);

CREATE TABLE ReportScopeGroups (
	report_scope_group_id INT AUTO_INCREMENT PRIMARY KEY,
	report_schedule_group_id INT,
	report_scope_group_name VARCHAR(255),
	report_scope_group_dbname VARCHAR(50),
	report_scope_group_prebatch VARCHAR(1024),
	report_scope_group_postbatch VARCHAR(1024),
	report_scope_group_last_start_time DATETIME,
	report_scope_group_last_end_time DATETIME
);

CREATE TABLE ReportScopePaths (
	report_scope_path_id INT AUTO_INCREMENT PRIMARY KEY,
	report_scope_group_id INT NOT NULL,
	report_scope_path VARCHAR(1024),
	report_scope_path_type INT
);

CREATE TABLE ReportFolders (
	report_folder_id INT AUTO_INCREMENT PRIMARY KEY,
	report_folder_name VARCHAR(255),
	report_parent_folder_id INT NULL
);

CREATE TABLE ReportDefinitions (
	report_id INT AUTO_INCREMENT PRIMARY KEY,
	report_scope_group_id INT NULL,
	report_name VARCHAR(255),
	report_publish BOOL,
	report_archive_count INT,
	report_type VARCHAR(255),
	report_alternate_output INT,
	report_alternate_output_batch VARCHAR(1024),
	report_metadata TEXT,
	report_folder_id INT NULL
);

-- ---------------------------------------------------------------- snapshots

CREATE TABLE SnapshotsInUse (
	snapshotinuse_dbid INT AUTO_INCREMENT PRIMARY KEY,
	machine_name VARCHAR(255),
	snapshotinuse_machineplatformid INT,
	snapshotinuse_sourcevolume VARCHAR(1024),
	snapshotinuse_sourcepath VARCHAR(1024),
	snapshotinuse_id CHAR(36),
	snapshotinuse_providertype INT,
	snapshotinuse_exposedpath VARCHAR(1024),
	snapshotinuse_creationtime DATETIME,
	snapshotinuse_postexposesharedas VARCHAR(1024)
);

CREATE TABLE PoliciesForSnapshotsInUse (
	snapshotinuse_dbid INT NOT NULL,
	policy_uri VARCHAR(1024) NOT NULL
);

-- ---------------------------------------------------------------- physical view folders, DFS roots

CREATE TABLE PhysicalViewFolders (
	pvfolder_id INT AUTO_INCREMENT PRIMARY KEY,
	pvfolder_name VARCHAR(255),
	pvfolder_parentid INT NULL
);

-- File-system nodes (domains, machines, DFS roots), each under its parent node.
CREATE TABLE FsNodes (
	fsnode_id BIGINT AUTO_INCREMENT PRIMARY KEY,
	fsnode_name VARCHAR(255),
	fsnode_type VARCHAR(50),
	fsnode_parentid BIGINT NULL
);

-- The machines (their file-system nodes) placed in a physical view folder.
CREATE TABLE PhysicalViewFoldersNetMachines (
	pvfolder_id INT NOT NULL,
	machine_fsnodeid BIGINT NOT NULL,
	PRIMARY KEY (pvfolder_id, machine_fsnodeid)
);

-- A DFS root's own values, its monitoring and its capabilities, by its file-system node.
CREATE TABLE NsRoots (
	fsnode_id BIGINT PRIMARY KEY,
	nsroot_showintree BOOL,
	nsroot_type INT,
	nsroot_timeout INT,
	nsroot_comment VARCHAR(1024),
	nsroot_adcreationtime DATETIME,
	nsroot_adlastmodificationtime DATETIME,
	nsroot_adusnchanged DATETIME,
	nsroot_lastmodification DATETIME,
	nsroot_creationtime DATETIME,
	nsroot_blobsize INT,
	nsroot_frsstatus INT,
	nsrootmon_root_enabled BOOL,
	nsrootmon_root_online INT,
	nsrootmon_root_offline INT,
	nsrootmon_link_enabled BOOL,
	nsrootmon_link_online INT,
	nsrootmon_link_offline INT,
	nsrootmon_storage_enabled BOOL,
	nsrootmon_storage_online INT,
	nsrootmon_storage_offline INT,
	nscaps_root_timeout BOOL,
	nscaps_root_comment BOOL,
	nscaps_root_adtimestamps BOOL,
	nscaps_root_frs BOOL,
	nscaps_root_blobsize BOOL,
	nscaps_root_delete BOOL,
	nscaps_root_maxstorage INT,
	nscaps_link_timeout BOOL,
	nscaps_link_comment BOOL,
	nscaps_link_dfsvolstate BOOL,
	nscaps_link_guid BOOL,
	nscaps_link_maxstorage BOOL,
	nscaps_link_weight BOOL,
	nscaps_storage_offline BOOL,
	nscaps_storage_deeptargets BOOL,
	nscaps_storage_nativeprotocol BOOL
);

CREATE VIEW NsRootsView AS
	SELECT FsNodes.fsnode_id, FsNodes.fsnode_name, NsRoots.nsroot_showintree, NsRoots.nsroot_type,
		NsRoots.nsroot_timeout, NsRoots.nsroot_comment, NsRoots.nsroot_adcreationtime,
		NsRoots.nsroot_adlastmodificationtime, NsRoots.nsroot_adusnchanged, NsRoots.nsroot_lastmodification,
		NsRoots.nsroot_creationtime, NsRoots.nsroot_blobsize, NsRoots.nsroot_frsstatus,
		NsRoots.nsrootmon_root_enabled, NsRoots.nsrootmon_root_online, NsRoots.nsrootmon_root_offline,
		NsRoots.nsrootmon_link_enabled, NsRoots.nsrootmon_link_online, NsRoots.nsrootmon_link_offline,
		NsRoots.nsrootmon_storage_enabled, NsRoots.nsrootmon_storage_online, NsRoots.nsrootmon_storage_offline,
		NsRoots.nscaps_root_timeout, NsRoots.nscaps_root_comment, NsRoots.nscaps_root_adtimestamps,
		NsRoots.nscaps_root_frs, NsRoots.nscaps_root_blobsize, NsRoots.nscaps_root_delete,
		NsRoots.nscaps_root_maxstorage, NsRoots.nscaps_link_timeout, NsRoots.nscaps_link_comment,
		NsRoots.nscaps_link_dfsvolstate, NsRoots.nscaps_link_guid, NsRoots.nscaps_link_maxstorage,
		NsRoots.nscaps_link_weight, NsRoots.nscaps_storage_offline, NsRoots.nscaps_storage_deeptargets,
		NsRoots.nscaps_storage_nativeprotocol
	FROM NsRoots JOIN FsNodes ON FsNodes.fsnode_id = NsRoots.fsnode_id;

-- The full name of a node is the UNC path of its nodes from the top: \\domain\root.
CREATE VIEW FsNodesWithFullName AS
	WITH RECURSIVE Names (fsnode_id, fsnode_fullname) AS (
		SELECT fsnode_id, CAST(CONCAT('\\\\', fsnode_name) AS CHAR(2048)) FROM FsNodes WHERE fsnode_parentid IS NULL
		UNION ALL
		SELECT FsNodes.fsnode_id, CONCAT(Names.fsnode_fullname, '\\', FsNodes.fsnode_name)
		FROM FsNodes JOIN Names ON FsNodes.fsnode_parentid = Names.fsnode_id)
	SELECT fsnode_id, fsnode_fullname FROM Names;

CREATE VIEW NsRootsViewWithFullName AS
	SELECT NsRootsView.*, FsNodes.fsnode_type, CAST(FsNodes.fsnode_parentid AS CHAR(20)) AS fsnode_parentid,
		FsNodesWithFullName.fsnode_fullname
	FROM NsRootsView JOIN FsNodes ON FsNodes.fsnode_id = NsRootsView.fsnode_id
		JOIN FsNodesWithFullName ON FsNodesWithFullName.fsnode_id = NsRootsView.fsnode_id;

-- The full name of a folder is the path of its folders from the top: A\B\C.
CREATE VIEW PhysicalViewFoldersWithFullNameView AS
	WITH RECURSIVE Names (pvfolder_id, pvfolder_fullname) AS (
		SELECT pvfolder_id, CAST(pvfolder_name AS CHAR(2048)) FROM PhysicalViewFolders WHERE pvfolder_parentid IS NULL
		UNION ALL
		SELECT PhysicalViewFolders.pvfolder_id, CONCAT(Names.pvfolder_fullname, '\\', PhysicalViewFolders.pvfolder_name)
		FROM PhysicalViewFolders JOIN Names ON PhysicalViewFolders.pvfolder_parentid = Names.pvfolder_id)
	SELECT PhysicalViewFolders.pvfolder_id, PhysicalViewFolders.pvfolder_name, PhysicalViewFolders.pvfolder_parentid,
		Names.pvfolder_fullname
	FROM PhysicalViewFolders JOIN Names ON Names.pvfolder_id = PhysicalViewFolders.pvfolder_id;

CREATE VIEW PhysicalViewFoldersNetMachinesView AS
	SELECT PhysicalViewFolders.pvfolder_id, PhysicalViewFolders.pvfolder_name, PhysicalViewFolders.pvfolder_parentid,
		FsNodes.fsnode_id, PhysicalViewFoldersNetMachines.machine_fsnodeid, FsNodes.fsnode_name
	FROM PhysicalViewFolders
		JOIN PhysicalViewFoldersNetMachines ON PhysicalViewFoldersNetMachines.pvfolder_id = PhysicalViewFolders.pvfolder_id
		JOIN FsNodes ON FsNodes.fsnode_id = PhysicalViewFoldersNetMachines.machine_fsnodeid;

-- ---------------------------------------------------------------- namespaces (renvaTix.Server.DataCollector)

CREATE TABLE NamespaceFolders (
	namespacefolders_id INT AUTO_INCREMENT PRIMARY KEY,
	namespacefolders_name VARCHAR(255),
	namespacefolders_parentid INT,
	namespacefolders_islink BOOL
);

CREATE TABLE NamespaceRoots (
	namespaceroots_id INT AUTO_INCREMENT PRIMARY KEY,
	namespaceroots_name VARCHAR(255),
	namespacefolders_id INT
);

CREATE TABLE NamespaceTargets (
	namespacetargets_id INT AUTO_INCREMENT PRIMARY KEY,
	namespacetargets_path VARCHAR(1024),
	namespacetargets_online BOOL,
	namespacefolders_id INT
);

-- ---------------------------------------------------------------- procedures
-- Inserts give the new row's id through their OUT id parameter. Updates and deletes of one row
-- give return_value 1 when no such row exists.

DELIMITER //

CREATE PROCEDURE sx_Insert_Machines(machine_name VARCHAR(255), machine_extendedinfo TEXT,
	machine_filesystemssupported INT, machine_hostingfiler VARCHAR(255), machine_ischangejournalenabled BOOL,
	machine_isimpossibletodeploy BOOL, machine_isreplagentdeployable BOOL, machine_lastmodificationtime DATETIME,
	machine_ppkfile VARCHAR(1024), machine_shelltype INT, machine_nfsuserid INT, machine_nfsgroupid INT,
	machine_SNMPcommunity VARCHAR(255), machine_sploink TEXT,
	machine_throttlescheduleweekdaybusinesshourvalue INT, machine_throttlescheduleweekdayend BIGINT,
	machine_throttlescheduleweekdaynonbusinesshourvalue INT, machine_throttlescheduleweekdaystart BIGINT,
	machine_throttlescheduleweekendbusinesshourvalue INT, machine_throttlescheduleweekendend BIGINT,
	machine_throttlescheduleweekendnonbusinesshourvalue INT, machine_throttlescheduleweekendstart BIGINT,
	machine_triedtodeploy BOOL, machine_userdecideplatformid INT, OUT machine_id INT, OUT return_value INT)
BEGIN
	INSERT INTO Machines (machine_name, machine_extendedinfo, machine_filesystemssupported, machine_hostingfiler,
		machine_ischangejournalenabled, machine_isimpossibletodeploy, machine_isreplagentdeployable,
		machine_lastmodificationtime, machine_ppkfile, machine_shelltype, machine_nfsuserid, machine_nfsgroupid,
		machine_SNMPcommunity, machine_sploink, machine_throttlescheduleweekdaybusinesshourvalue,
		machine_throttlescheduleweekdayend, machine_throttlescheduleweekdaynonbusinesshourvalue,
		machine_throttlescheduleweekdaystart, machine_throttlescheduleweekendbusinesshourvalue,
		machine_throttlescheduleweekendend, machine_throttlescheduleweekendnonbusinesshourvalue,
		machine_throttlescheduleweekendstart, machine_triedtodeploy, machine_userdecideplatformid)
	VALUES (machine_name, machine_extendedinfo, machine_filesystemssupported, machine_hostingfiler,
		machine_ischangejournalenabled, machine_isimpossibletodeploy, machine_isreplagentdeployable,
		machine_lastmodificationtime, machine_ppkfile, machine_shelltype, machine_nfsuserid, machine_nfsgroupid,
		machine_SNMPcommunity, machine_sploink, machine_throttlescheduleweekdaybusinesshourvalue,
		machine_throttlescheduleweekdayend, machine_throttlescheduleweekdaynonbusinesshourvalue,
		machine_throttlescheduleweekdaystart, machine_throttlescheduleweekendbusinesshourvalue,
		machine_throttlescheduleweekendend, machine_throttlescheduleweekendnonbusinesshourvalue,
		machine_throttlescheduleweekendstart, machine_triedtodeploy, machine_userdecideplatformid);
	SET machine_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_Machines(machine_id INT, machine_name VARCHAR(255), machine_extendedinfo TEXT,
	machine_filesystemssupported INT, machine_hostingfiler VARCHAR(255), machine_ischangejournalenabled BOOL,
	machine_isimpossibletodeploy BOOL, machine_isreplagentdeployable BOOL, machine_lastmodificationtime DATETIME,
	machine_ppkfile VARCHAR(1024), machine_shelltype INT, machine_nfsuserid INT, machine_nfsgroupid INT,
	machine_SNMPcommunity VARCHAR(255), machine_sploink TEXT,
	machine_throttlescheduleweekdaybusinesshourvalue INT, machine_throttlescheduleweekdayend BIGINT,
	machine_throttlescheduleweekdaynonbusinesshourvalue INT, machine_throttlescheduleweekdaystart BIGINT,
	machine_throttlescheduleweekendbusinesshourvalue INT, machine_throttlescheduleweekendend BIGINT,
	machine_throttlescheduleweekendnonbusinesshourvalue INT, machine_throttlescheduleweekendstart BIGINT,
	machine_triedtodeploy BOOL, machine_userdecideplatformid INT, OUT return_value INT)
BEGIN
	UPDATE Machines SET Machines.machine_name = machine_name, Machines.machine_extendedinfo = machine_extendedinfo,
		Machines.machine_filesystemssupported = machine_filesystemssupported,
		Machines.machine_hostingfiler = machine_hostingfiler,
		Machines.machine_ischangejournalenabled = machine_ischangejournalenabled,
		Machines.machine_isimpossibletodeploy = machine_isimpossibletodeploy,
		Machines.machine_isreplagentdeployable = machine_isreplagentdeployable,
		Machines.machine_lastmodificationtime = machine_lastmodificationtime, Machines.machine_ppkfile = machine_ppkfile,
		Machines.machine_shelltype = machine_shelltype, Machines.machine_nfsuserid = machine_nfsuserid,
		Machines.machine_nfsgroupid = machine_nfsgroupid, Machines.machine_SNMPcommunity = machine_SNMPcommunity,
		Machines.machine_sploink = machine_sploink,
		Machines.machine_throttlescheduleweekdaybusinesshourvalue = machine_throttlescheduleweekdaybusinesshourvalue,
		Machines.machine_throttlescheduleweekdayend = machine_throttlescheduleweekdayend,
		Machines.machine_throttlescheduleweekdaynonbusinesshourvalue = machine_throttlescheduleweekdaynonbusinesshourvalue,
		Machines.machine_throttlescheduleweekdaystart = machine_throttlescheduleweekdaystart,
		Machines.machine_throttlescheduleweekendbusinesshourvalue = machine_throttlescheduleweekendbusinesshourvalue,
		Machines.machine_throttlescheduleweekendend = machine_throttlescheduleweekendend,
		Machines.machine_throttlescheduleweekendnonbusinesshourvalue = machine_throttlescheduleweekendnonbusinesshourvalue,
		Machines.machine_throttlescheduleweekendstart = machine_throttlescheduleweekendstart,
		Machines.machine_triedtodeploy = machine_triedtodeploy,
		Machines.machine_userdecideplatformid = machine_userdecideplatformid
	WHERE Machines.machine_id = machine_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM Machines WHERE Machines.machine_id = machine_id);
END //

CREATE PROCEDURE sx_Delete_Machines(machine_name VARCHAR(255), OUT return_value INT)
BEGIN
	DELETE FROM Machines WHERE Machines.machine_name = machine_name;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_Agent(type INT, agents_machine VARCHAR(255), agents_version VARCHAR(255),
	agents_username VARCHAR(255), agents_servername VARCHAR(255), agents_amIallowedToTalk BOOL,
	agents_AmITheOwner BOOL, agents_status INT, agents_brandvalue INT, agents_listenport INT,
	agents_DateInstalled DATETIME, agents_LastHealthCheck DATETIME, agents_eventrecordid INT, agents_role INT,
	agents_GUID VARCHAR(64), agents_platformtype INT, OUT return_value INT)
BEGIN
	INSERT INTO Agents (type, agents_machine, agents_version, agents_username, agents_servername,
		agents_amIallowedToTalk, agents_AmITheOwner, agents_status, agents_brandvalue, agents_listenport,
		agents_DateInstalled, agents_LastHealthCheck, agents_eventrecordid, agents_role, agents_GUID, agents_platformtype)
	VALUES (type, agents_machine, agents_version, agents_username, agents_servername,
		agents_amIallowedToTalk, agents_AmITheOwner, agents_status, agents_brandvalue, agents_listenport,
		agents_DateInstalled, agents_LastHealthCheck, agents_eventrecordid, agents_role, agents_GUID, agents_platformtype);
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_Agent(type INT, agents_machine VARCHAR(255), agents_version VARCHAR(255),
	agents_username VARCHAR(255), agents_servername VARCHAR(255), agents_amIallowedToTalk BOOL,
	agents_AmITheOwner BOOL, agents_status INT, agents_brandvalue INT, agents_listenport INT,
	agents_DateInstalled DATETIME, agents_LastHealthCheck DATETIME, agents_eventrecordid INT, agents_role INT,
	agents_GUID VARCHAR(64), agents_platformtype INT, OUT return_value INT)
BEGIN
	UPDATE Agents SET Agents.agents_version = agents_version, Agents.agents_username = agents_username,
		Agents.agents_servername = agents_servername, Agents.agents_amIallowedToTalk = agents_amIallowedToTalk,
		Agents.agents_AmITheOwner = agents_AmITheOwner, Agents.agents_status = agents_status,
		Agents.agents_brandvalue = agents_brandvalue, Agents.agents_listenport = agents_listenport,
		Agents.agents_DateInstalled = agents_DateInstalled, Agents.agents_LastHealthCheck = agents_LastHealthCheck,
		Agents.agents_eventrecordid = agents_eventrecordid, Agents.agents_role = agents_role,
		Agents.agents_GUID = agents_GUID, Agents.agents_platformtype = agents_platformtype
	WHERE Agents.type = type AND Agents.agents_machine = agents_machine;
	SET return_value = NOT EXISTS (SELECT 1 FROM Agents WHERE Agents.type = type AND Agents.agents_machine = agents_machine);
END //

CREATE PROCEDURE sx_Delete_Agent(type INT, agents_machine VARCHAR(255), OUT return_value INT)
BEGIN
	DELETE FROM Agents WHERE Agents.type = type AND Agents.agents_machine = agents_machine;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_Configuration(config_name VARCHAR(255), config_type VARCHAR(255), config_value TEXT,
	OUT return_value INT)
BEGIN
	INSERT INTO Configuration (config_name, config_type, config_value) VALUES (config_name, config_type, config_value);
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_Configuration(config_name VARCHAR(255), config_type VARCHAR(255), config_value TEXT,
	OUT return_value INT)
BEGIN
	UPDATE Configuration SET Configuration.config_type = config_type, Configuration.config_value = config_value
	WHERE Configuration.config_name = config_name;
	SET return_value = NOT EXISTS (SELECT 1 FROM Configuration WHERE Configuration.config_name = config_name);
END //

CREATE PROCEDURE sx_Insert_VaultedCredentials(vaulted_name VARCHAR(255), OUT return_value INT)
BEGIN
	INSERT INTO VaultedCredentials (vaulted_name) VALUES (vaulted_name);
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Delete_VaultedCredentials(vaulted_name VARCHAR(255), OUT return_value INT)
BEGIN
	DELETE FROM VaultedCredentials WHERE VaultedCredentials.vaulted_name = vaulted_name;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_ReportScheduleGroup(report_schedule_group_name VARCHAR(255),
	report_schedule_group_prebatch VARCHAR(1024), report_schedule_group_postbatch VARCHAR(1024),
	report_schedule_group_last_start_time DATETIME, report_schedule_group_last_end_time DATETIME,
	report_schedule_group_next_run_time DATETIME, OUT report_schedule_group_id INT, OUT return_value INT)
BEGIN
	INSERT INTO ReportScheduleGroups (report_schedule_group_name, report_schedule_group_prebatch,
		report_schedule_group_postbatch, report_schedule_group_last_start_time, report_schedule_group_last_end_time,
		report_schedule_group_next_run_time)
	VALUES (report_schedule_group_name, report_schedule_group_prebatch, report_schedule_group_postbatch,
		report_schedule_group_last_start_time, report_schedule_group_last_end_time, report_schedule_group_next_run_time);
	SET report_schedule_group_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_ReportScheduleGroup(report_schedule_group_id INT, report_schedule_group_name VARCHAR(255),
	report_schedule_group_prebatch VARCHAR(1024), report_schedule_group_postbatch VARCHAR(1024),
	report_schedule_group_last_start_time DATETIME, report_schedule_group_last_end_time DATETIME,
	report_schedule_group_next_run_time DATETIME, OUT return_value INT)
BEGIN
	UPDATE ReportScheduleGroups SET ReportScheduleGroups.report_schedule_group_name = report_schedule_group_name,
		ReportScheduleGroups.report_schedule_group_prebatch = report_schedule_group_prebatch,
		ReportScheduleGroups.report_schedule_group_postbatch = report_schedule_group_postbatch,
		ReportScheduleGroups.report_schedule_group_last_start_time = report_schedule_group_last_start_time,
		ReportScheduleGroups.report_schedule_group_last_end_time = report_schedule_group_last_end_time,
		ReportScheduleGroups.report_schedule_group_next_run_time = report_schedule_group_next_run_time
	WHERE ReportScheduleGroups.report_schedule_group_id = report_schedule_group_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM ReportScheduleGroups
		WHERE ReportScheduleGroups.report_schedule_group_id = report_schedule_group_id);
END //

-- A report schedule group takes its schedule groups, their schedules and the links with it.
CREATE PROCEDURE sx_Delete_ReportScheduleGroup(report_schedule_group_id INT, OUT return_value INT)
BEGIN
	DELETE FROM Schedules WHERE Schedules.schedgrp_id IN (SELECT Link_ReportScheduleGroup_ScheduleGroup.schedgrp_id
		FROM Link_ReportScheduleGroup_ScheduleGroup
		WHERE Link_ReportScheduleGroup_ScheduleGroup.report_schedule_group_id = report_schedule_group_id);
	DELETE FROM ScheduleGroups WHERE ScheduleGroups.schedgrp_id IN (SELECT Link_ReportScheduleGroup_ScheduleGroup.schedgrp_id
		FROM Link_ReportScheduleGroup_ScheduleGroup
		WHERE Link_ReportScheduleGroup_ScheduleGroup.report_schedule_group_id = report_schedule_group_id);
	DELETE FROM Link_ReportScheduleGroup_ScheduleGroup
	WHERE Link_ReportScheduleGroup_ScheduleGroup.report_schedule_group_id = report_schedule_group_id;
	DELETE FROM ReportScheduleGroups WHERE ReportScheduleGroups.report_schedule_group_id = report_schedule_group_id;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_ScheduleGroup(schedgrp_enabled BOOL, schedgrp_uid CHAR(36), OUT schedgrp_id INT,
	OUT return_value INT)
BEGIN
	INSERT INTO ScheduleGroups (schedgrp_enabled, schedgrp_uid) VALUES (schedgrp_enabled, schedgrp_uid);
	SET schedgrp_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_ScheduleGroup(schedgrp_id INT, schedgrp_enabled BOOL, schedgrp_uid CHAR(36),
	OUT return_value INT)
BEGIN
	UPDATE ScheduleGroups SET ScheduleGroups.schedgrp_enabled = schedgrp_enabled, ScheduleGroups.schedgrp_uid = schedgrp_uid
	WHERE ScheduleGroups.schedgrp_id = schedgrp_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM ScheduleGroups WHERE ScheduleGroups.schedgrp_id = schedgrp_id);
END //

-- A schedule group takes its schedules and its links.
CREATE PROCEDURE sx_Delete_ScheduleGroup(schedgrp_id INT, OUT return_value INT)
BEGIN
	DELETE FROM Schedules WHERE Schedules.schedgrp_id = schedgrp_id;
	DELETE FROM Link_ReportScheduleGroup_ScheduleGroup WHERE Link_ReportScheduleGroup_ScheduleGroup.schedgrp_id = schedgrp_id;
	DELETE FROM ScheduleGroups WHERE ScheduleGroups.schedgrp_id = schedgrp_id;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_Link_ReportScheduleGroup_ScheduleGroup(report_schedule_group_id INT, schedgrp_id INT,
	OUT return_value INT)
BEGIN
	INSERT INTO Link_ReportScheduleGroup_ScheduleGroup (report_schedule_group_id, schedgrp_id)
	VALUES (report_schedule_group_id, schedgrp_id);
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Insert_Schedule(schedgrp_id INT, sched_index INT, sched_frequency INT, sched_modifier INT,
	sched_startdatetime DATETIME, sched_enddate DATETIME, sched_duration INT, sched_cancel BOOL, sched_repeat BOOL,
	sched_repeatfrequency INT, sched_repeatmodifier INT, OUT schedule_id INT, OUT return_value INT)
BEGIN
	INSERT INTO Schedules (schedgrp_id, sched_index, sched_frequency, sched_modifier, sched_startdatetime, sched_enddate,
		sched_duration, sched_cancel, sched_repeat, sched_repeatfrequency, sched_repeatmodifier)
	VALUES (schedgrp_id, sched_index, sched_frequency, sched_modifier, sched_startdatetime, sched_enddate,
		sched_duration, sched_cancel, sched_repeat, sched_repeatfrequency, sched_repeatmodifier);
	SET schedule_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_Schedule(schedule_id INT, schedgrp_id INT, sched_index INT, sched_frequency INT,
	sched_modifier INT, sched_startdatetime DATETIME, sched_enddate DATETIME, sched_duration INT, sched_cancel BOOL,
	sched_repeat BOOL, sched_repeatfrequency INT, sched_repeatmodifier INT, OUT return_value INT)
BEGIN
	UPDATE Schedules SET Schedules.schedgrp_id = schedgrp_id, Schedules.sched_index = sched_index,
		Schedules.sched_frequency = sched_frequency, Schedules.sched_modifier = sched_modifier,
		Schedules.sched_startdatetime = sched_startdatetime, Schedules.sched_enddate = sched_enddate,
		Schedules.sched_duration = sched_duration, Schedules.sched_cancel = sched_cancel,
		Schedules.sched_repeat = sched_repeat, Schedules.sched_repeatfrequency = sched_repeatfrequency,
		Schedules.sched_repeatmodifier = sched_repeatmodifier
	WHERE Schedules.schedule_id = schedule_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM Schedules WHERE Schedules.schedule_id = schedule_id);
END //

-- The report database of a scope group is named after its id.
CREATE PROCEDURE sx_Insert_ReportScopeGroup(report_schedule_group_id INT, report_scope_group_name VARCHAR(255),
	report_scope_group_prebatch VARCHAR(1024), report_scope_group_postbatch VARCHAR(1024),
	OUT report_scope_group_id INT, OUT report_scope_group_dbname VARCHAR(50), OUT return_value INT)
BEGIN
	INSERT INTO ReportScopeGroups (report_schedule_group_id, report_scope_group_name, report_scope_group_prebatch,
		report_scope_group_postbatch)
	VALUES (report_schedule_group_id, report_scope_group_name, report_scope_group_prebatch, report_scope_group_postbatch);
	SET report_scope_group_id = LAST_INSERT_ID();
	SET report_scope_group_dbname = CONCAT('sx_report_', report_scope_group_id);
	UPDATE ReportScopeGroups SET ReportScopeGroups.report_scope_group_dbname = report_scope_group_dbname
	WHERE ReportScopeGroups.report_scope_group_id = report_scope_group_id;
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_ReportScopeGroup(report_scope_group_id INT, report_schedule_group_id INT,
	report_scope_group_name VARCHAR(255), report_scope_group_prebatch VARCHAR(1024),
	report_scope_group_postbatch VARCHAR(1024), report_scope_group_last_start_time DATETIME,
	report_scope_group_last_end_time DATETIME, OUT return_value INT)
BEGIN
	UPDATE ReportScopeGroups SET ReportScopeGroups.report_schedule_group_id = report_schedule_group_id,
		ReportScopeGroups.report_scope_group_name = report_scope_group_name,
		ReportScopeGroups.report_scope_group_prebatch = report_scope_group_prebatch,
		ReportScopeGroups.report_scope_group_postbatch = report_scope_group_postbatch,
		ReportScopeGroups.report_scope_group_last_start_time = report_scope_group_last_start_time,
		ReportScopeGroups.report_scope_group_last_end_time = report_scope_group_last_end_time
	WHERE ReportScopeGroups.report_scope_group_id = report_scope_group_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM ReportScopeGroups
		WHERE ReportScopeGroups.report_scope_group_id = report_scope_group_id);
END //

-- A scope group takes its paths.
CREATE PROCEDURE sx_Delete_ReportScopeGroup(report_scope_group_id INT, OUT return_value INT)
BEGIN
	DELETE FROM ReportScopePaths WHERE ReportScopePaths.report_scope_group_id = report_scope_group_id;
	DELETE FROM ReportScopeGroups WHERE ReportScopeGroups.report_scope_group_id = report_scope_group_id;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_ReportScopePath(report_scope_group_id INT, report_scope_path VARCHAR(1024),
	report_scope_path_type INT, OUT report_scope_path_id INT, OUT return_value INT)
BEGIN
	INSERT INTO ReportScopePaths (report_scope_group_id, report_scope_path, report_scope_path_type)
	VALUES (report_scope_group_id, report_scope_path, report_scope_path_type);
	SET report_scope_path_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Insert_ReportDefinition(report_scope_group_id INT, report_name VARCHAR(255), report_publish BOOL,
	report_archive_count INT, report_type VARCHAR(255), report_alternate_output INT,
	report_alternate_output_batch VARCHAR(1024), report_metadata TEXT, report_folder_id INT, OUT report_id INT,
	OUT return_value INT)
BEGIN
	INSERT INTO ReportDefinitions (report_scope_group_id, report_name, report_publish, report_archive_count, report_type,
		report_alternate_output, report_alternate_output_batch, report_metadata, report_folder_id)
	VALUES (report_scope_group_id, report_name, report_publish, report_archive_count, report_type,
		report_alternate_output, report_alternate_output_batch, report_metadata, report_folder_id);
	SET report_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_ReportDefinition(report_id INT, report_scope_group_id INT, report_name VARCHAR(255),
	report_publish BOOL, report_archive_count INT, report_type VARCHAR(255), report_alternate_output INT,
	report_alternate_output_batch VARCHAR(1024), report_metadata TEXT, report_folder_id INT, OUT return_value INT)
BEGIN
	UPDATE ReportDefinitions SET ReportDefinitions.report_scope_group_id = report_scope_group_id,
		ReportDefinitions.report_name = report_name, ReportDefinitions.report_publish = report_publish,
		ReportDefinitions.report_archive_count = report_archive_count, ReportDefinitions.report_type = report_type,
		ReportDefinitions.report_alternate_output = report_alternate_output,
		ReportDefinitions.report_alternate_output_batch = report_alternate_output_batch,
		ReportDefinitions.report_metadata = report_metadata, ReportDefinitions.report_folder_id = report_folder_id
	WHERE ReportDefinitions.report_id = report_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM ReportDefinitions WHERE ReportDefinitions.report_id = report_id);
END //

CREATE PROCEDURE sx_Delete_ReportDefinition(report_id INT, OUT return_value INT)
BEGIN
	DELETE FROM ReportDefinitions WHERE ReportDefinitions.report_id = report_id;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_ReportFolder(report_folder_name VARCHAR(255), report_parent_folder_id INT,
	OUT report_folder_id INT, OUT return_value INT)
BEGIN
	INSERT INTO ReportFolders (report_folder_name, report_parent_folder_id) VALUES (report_folder_name, report_parent_folder_id);
	SET report_folder_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Update_ReportFolder(report_folder_id INT, report_folder_name VARCHAR(255), report_parent_folder_id INT,
	OUT return_value INT)
BEGIN
	UPDATE ReportFolders SET ReportFolders.report_folder_name = report_folder_name,
		ReportFolders.report_parent_folder_id = report_parent_folder_id
	WHERE ReportFolders.report_folder_id = report_folder_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM ReportFolders WHERE ReportFolders.report_folder_id = report_folder_id);
END //

CREATE PROCEDURE sx_Delete_ReportFolder(report_folder_id INT, OUT return_value INT)
BEGIN
	DELETE FROM ReportFolders WHERE ReportFolders.report_folder_id = report_folder_id;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_SnapshotInUse(machine_name VARCHAR(255), snapshotinuse_machineplatformid INT,
	snapshotinuse_sourcevolume VARCHAR(1024), snapshotinuse_sourcepath VARCHAR(1024), snapshotinuse_id CHAR(36),
	snapshotinuse_providertype INT, snapshotinuse_exposedpath VARCHAR(1024), snapshotinuse_creationtime DATETIME,
	snapshotinuse_postexposesharedas VARCHAR(1024), OUT snapshotinuse_dbid INT, OUT return_value INT)
BEGIN
	INSERT INTO SnapshotsInUse (machine_name, snapshotinuse_machineplatformid, snapshotinuse_sourcevolume,
		snapshotinuse_sourcepath, snapshotinuse_id, snapshotinuse_providertype, snapshotinuse_exposedpath,
		snapshotinuse_creationtime, snapshotinuse_postexposesharedas)
	VALUES (machine_name, snapshotinuse_machineplatformid, snapshotinuse_sourcevolume, snapshotinuse_sourcepath,
		snapshotinuse_id, snapshotinuse_providertype, snapshotinuse_exposedpath, snapshotinuse_creationtime,
		snapshotinuse_postexposesharedas);
	SET snapshotinuse_dbid = LAST_INSERT_ID();
	SET return_value = 0;
END //

-- A snapshot in use takes its policies.
CREATE PROCEDURE sx_Delete_SnapshotInUse(snapshotinuse_dbid INT, OUT return_value INT)
BEGIN
	DELETE FROM PoliciesForSnapshotsInUse WHERE PoliciesForSnapshotsInUse.snapshotinuse_dbid = snapshotinuse_dbid;
	DELETE FROM SnapshotsInUse WHERE SnapshotsInUse.snapshotinuse_dbid = snapshotinuse_dbid;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE sx_Insert_PoliciesForSnapshotsInUse(snapshotinuse_dbid INT, policy_uri VARCHAR(1024), OUT return_value INT)
BEGIN
	INSERT INTO PoliciesForSnapshotsInUse (snapshotinuse_dbid, policy_uri) VALUES (snapshotinuse_dbid, policy_uri);
	SET return_value = 0;
END //

CREATE PROCEDURE sx_Delete_PoliciesForSnapshotsInUse(snapshotinuse_dbid INT, policy_uri VARCHAR(1024), OUT return_value INT)
BEGIN
	DELETE FROM PoliciesForSnapshotsInUse
	WHERE PoliciesForSnapshotsInUse.snapshotinuse_dbid = snapshotinuse_dbid AND PoliciesForSnapshotsInUse.policy_uri = policy_uri;
	SET return_value = (ROW_COUNT() = 0);
END //

-- ---------------------------------------------------------------- namespace procedures (renvaTix.Server.DataCollector)

CREATE PROCEDURE nv_Insert_NamespaceFolders(namespacefolders_name VARCHAR(255), namespacefolders_parentid INT,
	namespacefolders_islink BOOL, OUT namespacefolders_id INT, OUT return_value INT)
BEGIN
	INSERT INTO NamespaceFolders (namespacefolders_name, namespacefolders_parentid, namespacefolders_islink)
	VALUES (namespacefolders_name, namespacefolders_parentid, namespacefolders_islink);
	SET namespacefolders_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

-- The folder or link of that name under that parent, made if there is none.
CREATE PROCEDURE nv_FindOrInsert_NamespaceFolders(namespacefolders_name VARCHAR(255), namespacefolders_parentid INT,
	namespacefolders_islink BOOL, OUT namespacefolders_id INT, OUT return_value INT)
BEGIN
	SET namespacefolders_id = (SELECT MIN(NamespaceFolders.namespacefolders_id) FROM NamespaceFolders
		WHERE NamespaceFolders.namespacefolders_name = namespacefolders_name
		AND NamespaceFolders.namespacefolders_parentid = namespacefolders_parentid
		AND NamespaceFolders.namespacefolders_islink = namespacefolders_islink);
	IF namespacefolders_id IS NULL THEN
		CALL nv_Insert_NamespaceFolders(namespacefolders_name, namespacefolders_parentid, namespacefolders_islink,
			namespacefolders_id, return_value);
	END IF;
	SET return_value = 0;
END //

CREATE PROCEDURE nv_Update_NamespaceFolders(namespacefolders_id INT, namespacefolders_name VARCHAR(255),
	namespacefolders_parentid INT, namespacefolders_islink BOOL, OUT return_value INT)
BEGIN
	UPDATE NamespaceFolders SET NamespaceFolders.namespacefolders_name = namespacefolders_name,
		NamespaceFolders.namespacefolders_parentid = namespacefolders_parentid,
		NamespaceFolders.namespacefolders_islink = namespacefolders_islink
	WHERE NamespaceFolders.namespacefolders_id = namespacefolders_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM NamespaceFolders WHERE NamespaceFolders.namespacefolders_id = namespacefolders_id);
END //

-- A folder takes the folders and links below it and their targets.
CREATE PROCEDURE nv_Delete_NamespaceFolders(namespacefolders_id INT, OUT return_value INT)
BEGIN
	CREATE TEMPORARY TABLE DeletedFolders AS
		WITH RECURSIVE Below (id) AS (
			SELECT namespacefolders_id
			UNION ALL
			SELECT NamespaceFolders.namespacefolders_id FROM NamespaceFolders
			JOIN Below ON NamespaceFolders.namespacefolders_parentid = Below.id)
		SELECT id FROM Below;
	DELETE FROM NamespaceTargets WHERE NamespaceTargets.namespacefolders_id IN (SELECT id FROM DeletedFolders);
	DELETE FROM NamespaceFolders WHERE NamespaceFolders.namespacefolders_id IN (SELECT id FROM DeletedFolders);
	SET return_value = (ROW_COUNT() = 0);
	DROP TEMPORARY TABLE DeletedFolders;
END //

-- A root's name is its own: a second root of the same name is refused (return_value 1, no row).
CREATE PROCEDURE nv_Insert_NamespaceRoots(namespaceroots_name VARCHAR(255), namespacefolders_id INT,
	OUT namespaceroots_id INT, OUT return_value INT)
BEGIN
	IF EXISTS (SELECT 1 FROM NamespaceRoots WHERE NamespaceRoots.namespaceroots_name = namespaceroots_name) THEN
		SET return_value = 1;
	ELSE
		INSERT INTO NamespaceRoots (namespaceroots_name, namespacefolders_id) VALUES (namespaceroots_name, namespacefolders_id);
		SET namespaceroots_id = LAST_INSERT_ID();
		SET return_value = 0;
	END IF;
END //

CREATE PROCEDURE nv_Update_NamespaceRoots(namespaceroots_id INT, namespaceroots_name VARCHAR(255),
	namespacefolders_id INT, OUT return_value INT)
BEGIN
	IF EXISTS (SELECT 1 FROM NamespaceRoots WHERE NamespaceRoots.namespaceroots_name = namespaceroots_name
		AND NamespaceRoots.namespaceroots_id <> namespaceroots_id) THEN
		SET return_value = 1;
	ELSE
		UPDATE NamespaceRoots SET NamespaceRoots.namespaceroots_name = namespaceroots_name,
			NamespaceRoots.namespacefolders_id = namespacefolders_id
		WHERE NamespaceRoots.namespaceroots_id = namespaceroots_id;
		SET return_value = NOT EXISTS (SELECT 1 FROM NamespaceRoots WHERE NamespaceRoots.namespaceroots_id = namespaceroots_id);
	END IF;
END //

CREATE PROCEDURE nv_Delete_NamespaceRoots(namespaceroots_id INT, OUT return_value INT)
BEGIN
	DELETE FROM NamespaceRoots WHERE NamespaceRoots.namespaceroots_id = namespaceroots_id;
	SET return_value = (ROW_COUNT() = 0);
END //

CREATE PROCEDURE nv_Insert_NamespaceTargets(namespacetargets_path VARCHAR(1024), namespacetargets_online BOOL,
	namespacefolders_id INT, OUT namespacetargets_id INT, OUT return_value INT)
BEGIN
	INSERT INTO NamespaceTargets (namespacetargets_path, namespacetargets_online, namespacefolders_id)
	VALUES (namespacetargets_path, namespacetargets_online, namespacefolders_id);
	SET namespacetargets_id = LAST_INSERT_ID();
	SET return_value = 0;
END //

CREATE PROCEDURE nv_Update_NamespaceTargets(namespacetargets_id INT, namespacetargets_path VARCHAR(1024),
	namespacetargets_online BOOL, namespacefolders_id INT, OUT return_value INT)
BEGIN
	UPDATE NamespaceTargets SET NamespaceTargets.namespacetargets_path = namespacetargets_path,
		NamespaceTargets.namespacetargets_online = namespacetargets_online,
		NamespaceTargets.namespacefolders_id = namespacefolders_id
	WHERE NamespaceTargets.namespacetargets_id = namespacetargets_id;
	SET return_value = NOT EXISTS (SELECT 1 FROM NamespaceTargets WHERE NamespaceTargets.namespacetargets_id = namespacetargets_id);
END //

CREATE PROCEDURE nv_Delete_NamespaceTargets(namespacetargets_id INT, OUT return_value INT)
BEGIN
	DELETE FROM NamespaceTargets WHERE NamespaceTargets.namespacetargets_id = namespacetargets_id;
	SET return_value = (ROW_COUNT() = 0);
END //

DELIMITER ;
