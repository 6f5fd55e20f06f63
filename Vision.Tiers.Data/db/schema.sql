-- The archive database for MariaDB: the tables and the stored procedures that the
-- Vision.Tiers.Data classes name. Times are UTC. Guids are CHAR(36). A "pointer" is the
-- 8-byte big-endian Identifier of the row that holds a blob (see Data_Read/Data_Write).

CREATE TABLE `System` (Number INT AUTO_INCREMENT PRIMARY KEY, Identifier INT NOT NULL, DATA VARCHAR(4000), KEY (Identifier));

CREATE TABLE Logins (Identifier INT AUTO_INCREMENT PRIMARY KEY, Data VARBINARY(512) NOT NULL, Origin SMALLINT NOT NULL,
	AccountName VARCHAR(256), DisplayName VARCHAR(256), KEY (Data));

CREATE TABLE Stores (Identifier INT AUTO_INCREMENT PRIMARY KEY, StoreKey CHAR(36) NOT NULL UNIQUE, StoreSource SMALLINT NOT NULL, LoginID INT,
	IndexFlags INT NOT NULL DEFAULT 0, RecordKey VARBINARY(255), OwnerEntryID VARBINARY(512),
	TotalMessages BIGINT NOT NULL DEFAULT 0, TotalAttachments BIGINT NOT NULL DEFAULT 0, JournaledMessages BIGINT NOT NULL DEFAULT 0,
	IndexedMessages BIGINT NOT NULL DEFAULT 0, IndexedAttachments BIGINT NOT NULL DEFAULT 0,
	LastMessageImport DATETIME(3), LastJournalMessageImport DATETIME(3), LastMessageIndexed DATETIME(3), KEY (RecordKey));

CREATE TABLE StoreLogins (StoreID INT NOT NULL, LoginID INT NOT NULL, Association SMALLINT NOT NULL, PRIMARY KEY (StoreID, LoginID, Association));

CREATE TABLE StoreLog (Identifier INT AUTO_INCREMENT PRIMARY KEY, StoreID INT NOT NULL, LoginID INT, Type TINYINT UNSIGNED NOT NULL,
	Date DATETIME(3) NOT NULL, Data BLOB, KEY (StoreID));

CREATE TABLE ExceptionLog (Identifier INT AUTO_INCREMENT PRIMARY KEY, StoreID INT, StoreKey CHAR(36), Source SMALLINT NOT NULL,
	Type VARCHAR(256), Message TEXT, Date DATETIME(3) NOT NULL, FolderPath VARCHAR(2048), Subject VARCHAR(1024),
	SourceKey VARBINARY(255), FolderSourceKey VARBINARY(255), StackTrace BLOB, KEY (StoreID));

CREATE TABLE ExcludedMessages (StoreID INT NOT NULL, SourceKey VARBINARY(255) NOT NULL, MessageClass VARCHAR(255), DateCreated DATETIME(3),
	PRIMARY KEY (StoreID, SourceKey));

CREATE TABLE SecurityDescriptors (Checksum CHAR(36) PRIMARY KEY, SecurityDescriptor BLOB);

CREATE TABLE Folders (Identifier BIGINT AUTO_INCREMENT PRIMARY KEY, StoreID INT NOT NULL, ParentID BIGINT,
	SourceKey VARBINARY(255), ParentSourceKey VARBINARY(255), ChangeKey VARBINARY(255), DisplayName VARCHAR(512),
	ContainerClass VARCHAR(255), Flags INT NOT NULL DEFAULT 0, Version INT NOT NULL DEFAULT 0, SecurityDescriptorChecksum CHAR(36),
	AclData LONGBLOB, Status INT NOT NULL DEFAULT 0, LastProcessed DATETIME(3),
	HierachyState LONGBLOB NOT NULL DEFAULT '', ContentState LONGBLOB NOT NULL DEFAULT '',
	UNIQUE KEY (StoreID, SourceKey), KEY (StoreID, ParentID));

CREATE TABLE Messages (Identifier BIGINT AUTO_INCREMENT PRIMARY KEY, StoreID INT NOT NULL, FolderID BIGINT,
	Subject VARCHAR(1024), Flags INT NOT NULL DEFAULT 0, DateSent DATETIME(3), DateReceived DATETIME(3), DateCreated DATETIME(3),
	DateImported DATETIME(3) NOT NULL, Importance INT, Journaled BOOLEAN NOT NULL DEFAULT 0, EditorFormat INT,
	Embedded BOOLEAN NOT NULL DEFAULT 0, RtfInSync BOOLEAN NOT NULL DEFAULT 0, Size INT, MessageClass VARCHAR(255),
	FromDisplayName VARCHAR(512), `Index` INT NOT NULL DEFAULT 0, IndexVersion INT, DateIndexed DATETIME(3),
	Version INT NOT NULL DEFAULT 0, HasVersions BOOLEAN NOT NULL DEFAULT 0, Status INT NOT NULL DEFAULT 0,
	SourceKey VARBINARY(255), ChangeKey VARBINARY(255), SearchKey VARBINARY(255), LastModified DATETIME(3),
	SecurityDescriptorChecksum CHAR(36), Body BIGINT, BodyDataType INT, Rtf BIGINT, TransportHeader BIGINT,
	TransportHeaderDataType INT, ComplianceSID VARBINARY(512), ComplianceDescription VARCHAR(4000), ComplianceDate DATETIME(3),
	KEY (StoreID, FolderID), KEY (StoreID, SourceKey));

CREATE TABLE MessageData (Identifier BIGINT AUTO_INCREMENT PRIMARY KEY, Checksum CHAR(36) NOT NULL UNIQUE, Tag INT,
	Compression TINYINT UNSIGNED NOT NULL DEFAULT 0, Instances INT NOT NULL DEFAULT 1, Data LONGBLOB);

CREATE TABLE MessageParts (Identifier BIGINT AUTO_INCREMENT PRIMARY KEY, MessageID BIGINT, StoreID INT, Type TINYINT UNSIGNED NOT NULL,
	Checksum CHAR(36), Compression TINYINT UNSIGNED NOT NULL DEFAULT 0, DataLocation INT NOT NULL DEFAULT 0, Data LONGBLOB,
	KEY (StoreID, MessageID));

CREATE TABLE AttachmentData (Identifier BIGINT AUTO_INCREMENT PRIMARY KEY, Checksum CHAR(36) NOT NULL UNIQUE, Size BIGINT,
	Compression TINYINT UNSIGNED NOT NULL DEFAULT 0, Instances INT NOT NULL DEFAULT 1, DataLocation INT NOT NULL,
	Data VARBINARY(1024), IndexVersion INT, Indexed BOOLEAN NOT NULL DEFAULT 0);

CREATE TABLE Attachments (Identifier INT NOT NULL, MessageID BIGINT NOT NULL, StoreID INT NOT NULL, AttachmentDataID BIGINT,
	EmbeddedMessageID BIGINT, DisplayName VARCHAR(512), Extension VARCHAR(64), ContentType VARCHAR(255), ContentID VARBINARY(1024),
	ContentLocation VARBINARY(2048), Method INT, RenderingPosition INT, Flags INT, PRIMARY KEY (StoreID, MessageID, Identifier),
	KEY (AttachmentDataID));

CREATE TABLE Addresses (Identifier BIGINT AUTO_INCREMENT PRIMARY KEY, AddressKey CHAR(36) UNIQUE, DisplayName VARCHAR(512),
	SMTPAddress VARCHAR(512), NativeAddress VARCHAR(2048));

CREATE TABLE Senders (AddressID BIGINT NOT NULL, MessageID BIGINT NOT NULL, StoreID INT NOT NULL, Type SMALLINT NOT NULL, KEY (StoreID, MessageID));
CREATE TABLE Receivers (AddressID BIGINT NOT NULL, MessageID BIGINT NOT NULL, StoreID INT NOT NULL, Type SMALLINT NOT NULL, KEY (StoreID, MessageID));
CREATE TABLE Recipients (Number INT NOT NULL, MessageID BIGINT NOT NULL, StoreID INT NOT NULL, Type INT NOT NULL, DisplayType INT,
	AddressKey CHAR(36), PRIMARY KEY (StoreID, MessageID, Number));

CREATE TABLE ExternalSubscriptions (SubscriberUID CHAR(36) NOT NULL, PropertyTag INT NOT NULL, Value VARBINARY(512), Counter INT NOT NULL,
	MessageID BIGINT NOT NULL, StoreID INT NOT NULL, KEY (SubscriberUID, PropertyTag));

CREATE TABLE RevisionLog (Identifier INT AUTO_INCREMENT PRIMARY KEY, SessionID INT, LoginID INT, Type SMALLINT NOT NULL,
	Date DATETIME(3) NOT NULL, Description VARCHAR(4000));
CREATE TABLE RevisionItems (EntryID INT NOT NULL, MessageID BIGINT NOT NULL, StoreID INT NOT NULL, KEY (EntryID));
CREATE TABLE RevisionStores (EntryID INT NOT NULL, StoreID INT NOT NULL, KEY (EntryID));
CREATE TABLE RevisionRequests (Identifier CHAR(36) PRIMARY KEY, Chain CHAR(36) NOT NULL, StoreID INT NOT NULL, MessageID BIGINT,
	AttachmentID INT, LoginID INT, Type SMALLINT NOT NULL, Date DATETIME(3) NOT NULL, Description VARCHAR(4000));

CREATE TABLE ADDomains (Identifier INT AUTO_INCREMENT PRIMARY KEY, ObjectGUID CHAR(36) NOT NULL UNIQUE, DomainName VARCHAR(255),
	Enabled BOOLEAN NOT NULL DEFAULT 1);
CREATE TABLE ADManagedObjects (ObjectGUID CHAR(36) PRIMARY KEY, ADDomainID INT NOT NULL, DN VARCHAR(2048), Tag VARCHAR(255),
	State SMALLINT NOT NULL DEFAULT 0, Journal BOOLEAN NOT NULL DEFAULT 0, Enabled BOOLEAN NOT NULL DEFAULT 0,
	DeleteItemsAfterImport BOOLEAN NOT NULL DEFAULT 0, LogOnType INT NOT NULL DEFAULT 0, ThreadPriorityLowHoursStart VARCHAR(16),
	ThreadPriorityLowHoursEnd VARCHAR(16), DisabledHoursStart VARCHAR(16), DisabledHoursEnd VARCHAR(16), LastProcessed DATETIME(3));
CREATE TABLE ADExceptionLog (Identifier INT AUTO_INCREMENT PRIMARY KEY, DN VARCHAR(2048), Domain VARCHAR(255), ObjectType VARCHAR(64),
	Type VARCHAR(256), Message TEXT, Date DATETIME(3) NOT NULL);
CREATE TABLE ExchangeServers (LegacyDN VARCHAR(760) PRIMARY KEY, Name VARCHAR(255), Enabled BOOLEAN NOT NULL, LogOnType INT NOT NULL);

CREATE TABLE StorageManagement (EnviromentID VARBINARY(255) NOT NULL, EnviromentNumber INT NOT NULL, Enabled BOOLEAN NOT NULL,
	Type SMALLINT NOT NULL, PRIMARY KEY (EnviromentID, EnviromentNumber));

CREATE VIEW StoreView AS
	SELECT s.Identifier, s.Identifier AS StoreIdentifier, s.StoreKey, s.StoreKey AS `Key`, s.StoreSource, s.IndexFlags, s.RecordKey,
		s.TotalMessages, (SELECT MIN(sl.Association) FROM StoreLogins sl WHERE sl.StoreID = s.Identifier AND sl.LoginID = s.LoginID)
		AS Association, l.Identifier AS LoginID, l.Data, l.Origin, l.DisplayName, l.AccountName,
		l.DisplayName AS LoginDisplayName, l.AccountName AS LoginAccountName
	FROM Stores s LEFT JOIN Logins l ON l.Identifier = s.LoginID;

CREATE VIEW FolderView AS
	SELECT f.Identifier, f.StoreID, f.ParentID, f.DisplayName, f.Version, f.Flags, f.SourceKey, f.ChangeKey, f.ContainerClass,
		f.Status, f.SecurityDescriptorChecksum, sd.SecurityDescriptor
	FROM Folders f LEFT JOIN SecurityDescriptors sd ON sd.Checksum = f.SecurityDescriptorChecksum;

CREATE VIEW MessageView AS
	SELECT m.Identifier, m.StoreID, m.FolderID, m.Subject, m.Flags, m.DateSent, m.DateCreated, m.DateReceived, m.Importance,
		m.Embedded, m.`Index`, m.EditorFormat, m.Size, m.IndexVersion, m.Version, m.HasVersions, m.MessageClass, m.Journaled,
		m.FromDisplayName, m.SourceKey, m.ChangeKey, m.LastModified, m.SecurityDescriptorChecksum, s.StoreKey, s.StoreSource
	FROM Messages m JOIN Stores s ON s.Identifier = m.StoreID;

CREATE VIEW AttachmentView AS
	SELECT a.Identifier, a.MessageID, a.StoreID, m.FolderID, a.AttachmentDataID, d.Checksum, a.DisplayName, a.Extension,
		a.ContentType, a.ContentID, a.ContentLocation, a.Method, d.Compression, d.Size, d.Instances, d.IndexVersion, d.Indexed,
		a.RenderingPosition, d.Data, d.DataLocation, a.EmbeddedMessageID, s.StoreKey, a.Identifier AS AttachmentID
	FROM Attachments a JOIN Messages m ON m.Identifier = a.MessageID AND m.StoreID = a.StoreID
		JOIN Stores s ON s.Identifier = a.StoreID LEFT JOIN AttachmentData d ON d.Identifier = a.AttachmentDataID;

DELIMITER $$

-- Configuration values: one row per value, several for a multi-valued tag.
CREATE PROCEDURE Configuration_GetTagValues(IN TagID INT)
	SELECT c.DATA FROM `System` c WHERE c.Identifier = TagID ORDER BY c.Number$$
CREATE PROCEDURE Configuration_ClearTag(IN TagID INT)
	DELETE FROM `System` WHERE Identifier = TagID$$
CREATE PROCEDURE Configuration_AddTagValue(IN TagID INT, IN Value VARCHAR(4000))
	INSERT INTO `System` (Identifier, DATA) VALUES (TagID, Value)$$

-- Application status
CREATE PROCEDURE Application_GetStatus()
	SELECT COUNT(*) AS MailBoxCount, CAST(IFNULL(SUM(TotalMessages), 0) AS SIGNED) AS TotalMessageCount,
		MAX(LastMessageImport) AS LastMessageImport, MAX(LastJournalMessageImport) AS LastJournalMessageImport,
		MAX(LastMessageIndexed) AS LastMessageIndexed, CAST(IFNULL(SUM(IndexedMessages), 0) AS SIGNED) AS IndexedMessageCount,
		CAST(IFNULL(SUM(JournaledMessages), 0) AS SIGNED) AS JournaledMessageCount, CAST(IFNULL(SUM(TotalAttachments), 0) AS SIGNED) AS TotalAttachmentCount,
		(SELECT COUNT(*) FROM AttachmentData) AS SingleInstanceAttachmentCount,
		(SELECT CAST(IFNULL(SUM(Size), 0) AS SIGNED) FROM AttachmentData) AS SingleInstanceAttachmentData
	FROM Stores$$
CREATE PROCEDURE Application_GetDatabaseStatus()
	SELECT @@hostname AS database_server, DATABASE() AS database_name,
		(SELECT CONCAT(ROUND(IFNULL(SUM(DATA_LENGTH + INDEX_LENGTH), 0) / 1048576, 2), ' MB') FROM information_schema.TABLES
			WHERE TABLE_SCHEMA = DATABASE()) AS db_size$$
CREATE PROCEDURE Application_GetMailboxStatus()
	SELECT v.LoginDisplayName, v.LoginAccountName, v.TotalMessages AS MessageCount, s.IndexedMessages AS IndexedMessageCount
	FROM StoreView v JOIN Stores s ON s.Identifier = v.Identifier$$
-- InnoDB's redo log has a fixed size: there is nothing to shrink.
CREATE PROCEDURE Application_ShrinkTransactionLog()
	DO 0$$

-- Logins
CREATE PROCEDURE Login_Add(IN LoginData VARBINARY(512), IN LoginOrigin SMALLINT, IN Account VARCHAR(256), IN Display VARCHAR(256), OUT LoginID INT)
BEGIN
	SET LoginID = (SELECT l.Identifier FROM Logins l WHERE l.Data = LoginData AND l.Origin = LoginOrigin LIMIT 1);
	IF LoginID IS NULL THEN
		INSERT INTO Logins (Data, Origin, AccountName, DisplayName) VALUES (LoginData, LoginOrigin, Account, Display);
		SET LoginID = LAST_INSERT_ID();
	ELSE
		UPDATE Logins SET AccountName = Account, DisplayName = Display WHERE Identifier = LoginID;
	END IF;
END$$
CREATE PROCEDURE Login_Get(IN LoginID INT)
	SELECT * FROM Logins l WHERE l.Identifier = LoginID$$
CREATE PROCEDURE Login_GetFromData(IN LoginData VARBINARY(512), IN LoginOrigin SMALLINT)
	SELECT * FROM Logins l WHERE l.Data = LoginData AND l.Origin = LoginOrigin$$
CREATE PROCEDURE Login_GetInternal(IN Account VARCHAR(256))
	SELECT * FROM Logins l WHERE l.AccountName = Account AND l.Origin = 0$$
CREATE PROCEDURE Login_GetAll()
	SELECT * FROM Logins ORDER BY DisplayName$$
CREATE PROCEDURE Login_GetStoreLogins(IN StoreKey CHAR(36))
	SELECT DISTINCT l.* FROM Logins l JOIN StoreLogins sl ON sl.LoginID = l.Identifier JOIN Stores s ON s.Identifier = sl.StoreID
	WHERE s.StoreKey = StoreKey$$
CREATE PROCEDURE Login_GetStores(IN LoginID INT, IN StoreKey CHAR(36), IN RecordKey VARBINARY(255))
	SELECT v.StoreIdentifier, v.Identifier, v.StoreKey, v.`Key`, v.StoreSource, v.IndexFlags, sl.Association, v.DisplayName, v.AccountName,
		v.LoginDisplayName, v.LoginAccountName
	FROM StoreView v JOIN StoreLogins sl ON sl.StoreID = v.Identifier
	WHERE (LoginID IS NULL OR sl.LoginID = LoginID) AND (StoreKey IS NULL OR v.StoreKey = StoreKey)
		AND (RecordKey IS NULL OR v.RecordKey = RecordKey)$$
CREATE PROCEDURE Login_GetPrimaryStoreOwner(IN LoginData VARBINARY(512), IN StoreID INT)
	SELECT l.Identifier FROM Logins l JOIN Stores s ON s.LoginID = l.Identifier WHERE l.Data = LoginData AND s.Identifier = StoreID$$

-- Stores
CREATE PROCEDURE Store_Get(IN StoreID INT, IN StoreKey CHAR(36), IN RecordKey VARBINARY(255))
	SELECT * FROM StoreView v WHERE (StoreID IS NULL OR v.Identifier = StoreID) AND (StoreKey IS NULL OR v.StoreKey = StoreKey)
		AND (RecordKey IS NULL OR v.RecordKey = RecordKey)$$
CREATE PROCEDURE Store_GetForLogin(IN StoreKey CHAR(36), IN LoginData VARBINARY(512))
	SELECT v.StoreIdentifier, v.StoreKey, v.`Key`, v.StoreSource, v.IndexFlags, sl.Association, l.DisplayName, l.AccountName,
		l.DisplayName AS LoginDisplayName, l.AccountName AS LoginAccountName
	FROM StoreView v JOIN StoreLogins sl ON sl.StoreID = v.Identifier JOIN Logins l ON l.Identifier = sl.LoginID
	WHERE v.StoreKey = StoreKey AND l.Data = LoginData$$
CREATE PROCEDURE Store_GetAll()
	SELECT * FROM StoreView ORDER BY DisplayName$$
CREATE PROCEDURE Store_GetAssociatedStores(IN LoginID INT, IN Association SMALLINT)
	SELECT v.* FROM StoreView v JOIN StoreLogins sl ON sl.StoreID = v.Identifier
	WHERE sl.LoginID = LoginID AND sl.Association = Association$$
CREATE PROCEDURE Store_GetAssociatedLogins(IN StoreID INT, IN Association SMALLINT)
	SELECT l.*, sl.Association FROM Logins l JOIN StoreLogins sl ON sl.LoginID = l.Identifier
	WHERE sl.StoreID = StoreID AND sl.Association = Association$$
CREATE PROCEDURE Store_GetCounters(IN StoreID INT)
	SELECT s.TotalMessages, s.TotalAttachments, s.JournaledMessages, s.IndexedMessages, s.IndexedAttachments
	FROM Stores s WHERE s.Identifier = StoreID$$
CREATE PROCEDURE Store_GetStatistics(IN StoreID INT, OUT MessageCount BIGINT, OUT IndexedMessageCount BIGINT,
	OUT AttachmentCount BIGINT, OUT IndexedAttachmentCount BIGINT, OUT LastMessageImport DATETIME(3), OUT LastMessageIndexed DATETIME(3))
	SELECT s.TotalMessages, s.IndexedMessages, s.TotalAttachments, s.IndexedAttachments, s.LastMessageImport, s.LastMessageIndexed
	INTO MessageCount, IndexedMessageCount, AttachmentCount, IndexedAttachmentCount, LastMessageImport, LastMessageIndexed
	FROM Stores s WHERE s.Identifier = StoreID$$
CREATE PROCEDURE Store_Add(IN StoreKey CHAR(36), IN StoreSource SMALLINT, IN RecordKey VARBINARY(255), IN OwnerEntryID VARBINARY(512),
	IN LoginID INT, OUT StoreID INT)
BEGIN
	SET StoreID = (SELECT s.Identifier FROM Stores s WHERE s.StoreKey = StoreKey);
	IF StoreID IS NULL THEN
		INSERT INTO Stores (StoreKey, StoreSource, RecordKey, OwnerEntryID, LoginID) VALUES (StoreKey, StoreSource, RecordKey, OwnerEntryID, LoginID);
		SET StoreID = LAST_INSERT_ID();
	ELSE
		UPDATE Stores s SET s.RecordKey = RecordKey, s.OwnerEntryID = OwnerEntryID, s.LoginID = LoginID WHERE s.Identifier = StoreID;
	END IF;
END$$
CREATE PROCEDURE Store_AddLogin(IN StoreID INT, IN LoginID INT, IN Association SMALLINT)
	INSERT IGNORE INTO StoreLogins (StoreID, LoginID, Association) VALUES (StoreID, LoginID, Association)$$
CREATE PROCEDURE Store_RemoveLogin(IN StoreID INT, IN LoginData VARBINARY(512), IN Association SMALLINT)
	DELETE sl FROM StoreLogins sl JOIN Logins l ON l.Identifier = sl.LoginID
	WHERE sl.StoreID = StoreID AND sl.Association = Association AND (LoginData IS NULL OR l.Data = LoginData)$$
-- Data is the short-term identifier of the item opened, or the query text (UTF-8) of a search.
CREATE PROCEDURE Store_AddLogEntry(IN StoreID INT, IN LoginID INT, IN Type TINYINT UNSIGNED, IN Data BLOB)
	INSERT INTO StoreLog (StoreID, LoginID, Type, Date, Data) VALUES (StoreID, LoginID, Type, UTC_TIMESTAMP(3), Data)$$
CREATE PROCEDURE Store_GetLogEntries(IN StoreID INT)
	SELECT g.Date, g.Type, g.Data, l.DisplayName AS LoginDisplayName, l.Data AS SID, l.AccountName
	FROM StoreLog g LEFT JOIN Logins l ON l.Identifier = g.LoginID WHERE g.StoreID = StoreID ORDER BY g.Date DESC$$
CREATE PROCEDURE Store_IncrementCounters(IN StoreID INT, IN Messages INT, IN Attachments INT, IN Journaled BOOLEAN)
	UPDATE Stores s SET s.TotalMessages = s.TotalMessages + Messages, s.TotalAttachments = s.TotalAttachments + Attachments,
		s.JournaledMessages = s.JournaledMessages + IF(Journaled, Messages, 0),
		s.LastMessageImport = IF(Journaled, s.LastMessageImport, UTC_TIMESTAMP(3)),
		s.LastJournalMessageImport = IF(Journaled, UTC_TIMESTAMP(3), s.LastJournalMessageImport)
	WHERE s.Identifier = StoreID$$
CREATE PROCEDURE Store_SyncIndexCounters()
	UPDATE Stores s SET
		s.IndexedMessages = (SELECT COUNT(*) FROM Messages m WHERE m.StoreID = s.Identifier AND m.IndexVersion IS NOT NULL),
		s.IndexedAttachments = (SELECT COUNT(*) FROM Attachments a JOIN AttachmentData d ON d.Identifier = a.AttachmentDataID
			WHERE a.StoreID = s.Identifier AND d.Indexed),
		s.LastMessageIndexed = (SELECT MAX(m.DateIndexed) FROM Messages m WHERE m.StoreID = s.Identifier)$$

-- Import errors of stores (Source 0), folders (1) and messages (2); a NULL store means every store
CREATE PROCEDURE ExceptionLog_Add(IN StoreID INT, IN StoreKey CHAR(36), IN Source SMALLINT, IN Type VARCHAR(256), IN Message TEXT,
	IN FolderPath VARCHAR(2048), IN Subject VARCHAR(1024), IN SourceKey VARBINARY(255), IN FolderSourceKey VARBINARY(255), IN StackTrace BLOB)
	INSERT INTO ExceptionLog (StoreID, StoreKey, Source, Type, Message, Date, FolderPath, Subject, SourceKey, FolderSourceKey, StackTrace)
	VALUES (StoreID, StoreKey, Source, Type, Message, UTC_TIMESTAMP(3), FolderPath, Subject, SourceKey, FolderSourceKey, StackTrace)$$
CREATE PROCEDURE ExceptionLog_Get(IN StoreID INT, IN Source SMALLINT)
	SELECT e.Date, e.StoreID, e.Message, e.Type, e.FolderPath, e.Subject, e.SourceKey, e.FolderSourceKey, e.StackTrace
	FROM ExceptionLog e WHERE (StoreID IS NULL OR e.StoreID = StoreID) AND e.Source = Source ORDER BY e.Date DESC$$
CREATE PROCEDURE ExceptionLog_Clear(IN StoreID INT)
	DELETE FROM ExceptionLog WHERE StoreID IS NULL OR ExceptionLog.StoreID = StoreID$$
CREATE PROCEDURE ExceptionLog_Remove(IN StoreID INT, IN SourceKey VARBINARY(255))
	DELETE FROM ExceptionLog WHERE ExceptionLog.StoreID = StoreID AND ExceptionLog.SourceKey = SourceKey$$

-- Security descriptors, kept once per checksum
CREATE PROCEDURE SecurityDescriptor_Add(IN Checksum CHAR(36), IN SecurityDescriptor BLOB)
	INSERT IGNORE INTO SecurityDescriptors (Checksum, SecurityDescriptor) VALUES (Checksum, SecurityDescriptor)$$
CREATE PROCEDURE SecurityDescriptor_Get(IN Checksum CHAR(36))
	SELECT * FROM SecurityDescriptors sd WHERE sd.Checksum = Checksum$$

-- Folders
CREATE PROCEDURE Folder_AddExchange(IN ParentID BIGINT, IN StoreID INT, IN SourceKey VARBINARY(255), IN ParentSourceKey VARBINARY(255),
	IN ChangeKey VARBINARY(255), IN DisplayName VARCHAR(512), IN SecurityDescriptorChecksum CHAR(36), IN AclData LONGBLOB,
	IN Flags INT, IN ContainerClass VARCHAR(255), OUT FolderID BIGINT)
BEGIN
	SET FolderID = (SELECT f.Identifier FROM Folders f WHERE f.StoreID = StoreID AND f.SourceKey = SourceKey);
	IF FolderID IS NULL THEN
		INSERT INTO Folders (ParentID, StoreID, SourceKey, ParentSourceKey, ChangeKey, DisplayName, SecurityDescriptorChecksum, AclData,
			Flags, ContainerClass)
		VALUES (ParentID, StoreID, SourceKey, ParentSourceKey, ChangeKey, DisplayName, SecurityDescriptorChecksum, AclData, Flags,
			ContainerClass);
		SET FolderID = LAST_INSERT_ID();
	ELSE
		UPDATE Folders f SET f.Version = f.Version + IF(f.ChangeKey <=> ChangeKey, 0, 1), f.ParentID = ParentID,
			f.ParentSourceKey = ParentSourceKey, f.ChangeKey = ChangeKey, f.DisplayName = DisplayName,
			f.SecurityDescriptorChecksum = SecurityDescriptorChecksum, f.AclData = AclData, f.Flags = Flags,
			f.ContainerClass = ContainerClass, f.Status = 0
		WHERE f.Identifier = FolderID;
	END IF;
END$$
CREATE PROCEDURE Folder_Get(IN FolderID BIGINT, IN SourceKey VARBINARY(255), IN StoreID INT)
	SELECT * FROM FolderView v WHERE v.StoreID = StoreID AND (FolderID IS NULL OR v.Identifier = FolderID)
		AND (SourceKey IS NULL OR v.SourceKey = SourceKey)$$
CREATE PROCEDURE Folder_GetSubFolders(IN FolderID BIGINT, IN StoreID INT)
	SELECT * FROM FolderView v WHERE v.StoreID = StoreID AND v.ParentID <=> FolderID AND v.Status = 0 ORDER BY v.DisplayName$$
CREATE PROCEDURE Folder_GetSubFolderCount(IN FolderID BIGINT, IN StoreID INT, OUT FolderCount BIGINT)
	SELECT COUNT(*) INTO FolderCount FROM Folders f WHERE f.StoreID = StoreID AND f.ParentID <=> FolderID AND f.Status = 0$$
CREATE PROCEDURE Folder_GetMessageIdentifiers(IN FolderID BIGINT, IN StoreID INT, IN Start BIGINT, IN Size INT)
	SELECT m.Identifier, m.StoreID FROM Messages m
	WHERE m.StoreID = StoreID AND (FolderID IS NULL OR m.FolderID = FolderID) AND m.Embedded = 0 AND m.Status = 0
	ORDER BY m.Identifier LIMIT Start, Size$$
CREATE PROCEDURE Folder_GetMessageCount(IN FolderID BIGINT, IN StoreID INT, OUT MessageCount BIGINT)
	SELECT COUNT(*) INTO MessageCount FROM Messages m
	WHERE m.StoreID = StoreID AND (FolderID IS NULL OR m.FolderID = FolderID) AND m.Embedded = 0 AND m.Status = 0$$
CREATE PROCEDURE Folder_GetPath(IN FolderID BIGINT, IN StoreID INT)
	WITH RECURSIVE Path (Identifier, ParentID, Path) AS (
		SELECT f.Identifier, f.ParentID, CAST(CONCAT('\\', f.DisplayName) AS CHAR(4000)) FROM Folders f
		WHERE f.Identifier = FolderID AND f.StoreID = StoreID
		UNION ALL
		SELECT f.Identifier, f.ParentID, CONCAT('\\', f.DisplayName, p.Path) FROM Folders f JOIN Path p ON f.Identifier = p.ParentID
		WHERE f.ParentID IS NOT NULL)
	SELECT p.Path FROM Path p ORDER BY LENGTH(p.Path) DESC LIMIT 1$$
CREATE PROCEDURE Folder_SetStatus(IN SourceKey VARBINARY(255), IN Status INT, IN StoreID INT)
	UPDATE Folders f SET f.Status = Status WHERE f.StoreID = StoreID AND f.SourceKey = SourceKey$$
CREATE PROCEDURE Folder_GetSyncState(IN SourceKey VARBINARY(255), IN StoreID INT)
	SELECT f.Identifier, f.LastProcessed, 'Folders' AS DataTableName, UNHEX(LPAD(HEX(f.Identifier), 16, '0')) AS HierachyStatePointer,
		LENGTH(f.HierachyState) AS HierachyStateLength, 'HierachyState' AS HierachyStateColumnName,
		UNHEX(LPAD(HEX(f.Identifier), 16, '0')) AS ContentStatePointer, LENGTH(f.ContentState) AS ContentStateLength,
		'ContentState' AS ContentStateColumnName
	FROM Folders f WHERE f.StoreID = StoreID AND f.SourceKey = SourceKey$$
CREATE PROCEDURE Folder_SetDateTimeSyncState(IN SourceKey VARBINARY(255), IN StoreID INT, IN LastProcessed DATETIME(3))
	UPDATE Folders f SET f.LastProcessed = LastProcessed WHERE f.StoreID = StoreID AND f.SourceKey = SourceKey$$
CREATE PROCEDURE Folder_EmptySyncState(IN SourceKey VARBINARY(255), IN StoreID INT, IN Hierachy BOOLEAN)
	UPDATE Folders f SET f.HierachyState = IF(Hierachy, '', f.HierachyState), f.ContentState = IF(Hierachy, f.ContentState, '')
	WHERE f.StoreID = StoreID AND (SourceKey IS NULL OR f.SourceKey = SourceKey)$$

-- Blobs read and written in pieces; TableName and ColumnName come from the rows above.
CREATE PROCEDURE Data_Read(IN TableName VARCHAR(64), IN ColumnName VARCHAR(64), IN Pointer VARBINARY(8), IN Position BIGINT, IN Size INT)
BEGIN
	SET @DataSql = CONCAT('SELECT SUBSTRING(`', ColumnName, '`, ?, ?) AS Data FROM `', TableName, '` WHERE Identifier = ?');
	SET @DataOffset = Position + 1, @DataSize = Size, @DataRow = CAST(CONV(HEX(Pointer), 16, 10) AS UNSIGNED);
	PREPARE DataStatement FROM @DataSql;
	EXECUTE DataStatement USING @DataOffset, @DataSize, @DataRow;
	DEALLOCATE PREPARE DataStatement;
END$$
CREATE PROCEDURE Data_Write(IN TableName VARCHAR(64), IN ColumnName VARCHAR(64), IN Pointer VARBINARY(8), IN Position BIGINT, IN Data LONGBLOB)
BEGIN
	SET @DataSql = CONCAT('UPDATE `', TableName, '` SET `', ColumnName, '` = CONCAT(LEFT(`', ColumnName, '`, ?), ?, SUBSTRING(`',
		ColumnName, '`, ?)) WHERE Identifier = ?');
	SET @DataOffset = Position, @Data = Data, @DataEnd = Position + LENGTH(Data) + 1, @DataRow = CAST(CONV(HEX(Pointer), 16, 10) AS UNSIGNED);
	PREPARE DataStatement FROM @DataSql;
	EXECUTE DataStatement USING @DataOffset, @Data, @DataEnd, @DataRow;
	DEALLOCATE PREPARE DataStatement;
END$$

-- Messages
CREATE PROCEDURE Message_Add(IN StoreID INT, IN FolderID BIGINT, IN DateSent DATETIME(3), IN DateReceived DATETIME(3),
	IN DateCreated DATETIME(3), IN Subject VARCHAR(1024), IN Importance INT, IN Journaled BOOLEAN, IN EditorFormat INT,
	IN Embedded BOOLEAN, IN RtfInSync BOOLEAN, IN Size INT, IN FromDisplayName VARCHAR(512), IN MessageClass VARCHAR(255),
	OUT MessageID BIGINT)
BEGIN
	INSERT INTO Messages (StoreID, FolderID, DateSent, DateReceived, DateCreated, DateImported, Subject, Importance, Journaled,
		EditorFormat, Embedded, RtfInSync, Size, FromDisplayName, MessageClass)
	VALUES (StoreID, FolderID, DateSent, DateReceived, DateCreated, UTC_TIMESTAMP(3), Subject, Importance, Journaled, EditorFormat,
		Embedded, RtfInSync, Size, FromDisplayName, MessageClass);
	SET MessageID = LAST_INSERT_ID();
END$$
CREATE PROCEDURE Message_AddData(IN Checksum CHAR(36), IN Tag INT, IN Compression TINYINT UNSIGNED, IN Data LONGBLOB, OUT DataID BIGINT)
BEGIN
	SET DataID = (SELECT d.Identifier FROM MessageData d WHERE d.Checksum = Checksum);
	IF DataID IS NULL THEN
		INSERT INTO MessageData (Checksum, Tag, Compression, Data) VALUES (Checksum, Tag, Compression, Data);
		SET DataID = LAST_INSERT_ID();
	ELSE
		UPDATE MessageData SET Instances = Instances + 1 WHERE Identifier = DataID;
	END IF;
END$$
CREATE PROCEDURE Message_GetData(IN DataID BIGINT)
	SELECT d.Identifier, d.Compression, 'MessageData' AS DataTableName, 'Data' AS DataColumnName,
		UNHEX(LPAD(HEX(d.Identifier), 16, '0')) AS DataPointer, LENGTH(d.Data) AS Length
	FROM MessageData d WHERE d.Identifier = DataID$$
CREATE PROCEDURE Message_AddPart(IN Type TINYINT UNSIGNED, IN Checksum CHAR(36), IN Compression TINYINT UNSIGNED, IN Data LONGBLOB,
	OUT PartID BIGINT)
BEGIN
	INSERT INTO MessageParts (Type, Checksum, Compression, Data) VALUES (Type, Checksum, Compression, Data);
	SET PartID = LAST_INSERT_ID();
END$$
CREATE PROCEDURE Message_LinkMAPIComponents(IN MessageID BIGINT, IN StoreID INT, IN SearchKey VARBINARY(255), IN Part1 BIGINT,
	IN Part2 BIGINT, IN Part3 BIGINT, IN Part4 BIGINT, IN Part5 BIGINT, IN Part6 BIGINT, IN Part7 BIGINT, IN Part8 BIGINT,
	IN Body BIGINT, IN BodyDataType INT, IN TransportHeader BIGINT, IN TransportHeaderDataType INT, IN Rtf BIGINT)
BEGIN
	UPDATE MessageParts p SET p.MessageID = MessageID, p.StoreID = StoreID
	WHERE p.Identifier IN (Part1, Part2, Part3, Part4, Part5, Part6, Part7, Part8);
	UPDATE Messages m SET m.SearchKey = SearchKey, m.Body = Body, m.BodyDataType = BodyDataType, m.TransportHeader = TransportHeader,
		m.TransportHeaderDataType = TransportHeaderDataType, m.Rtf = Rtf
	WHERE m.Identifier = MessageID AND m.StoreID = StoreID;
END$$
CREATE PROCEDURE Message_GetComponents(IN MessageID BIGINT, IN StoreID INT)
	SELECT m.Identifier, m.StoreID,
		MAX(IF(p.Type = 0, p.Identifier, NULL)) AS MAPIMessagePart, MAX(IF(p.Type = 1, p.Identifier, NULL)) AS MAPIRecipientsPart,
		MAX(IF(p.Type = 2, p.Identifier, NULL)) AS MAPIAttachmentsPart, MAX(IF(p.Type = 3, p.Identifier, NULL)) AS MAPIReceiversPart,
		MAX(IF(p.Type = 4, p.Identifier, NULL)) AS MAPINamedIDPart, MAX(IF(p.Type = 5, p.Identifier, NULL)) AS MAPISendersPart,
		MAX(IF(p.Type = 6, p.Identifier, NULL)) AS MAPINamedPropsPart, MAX(IF(p.Type = 7, p.Identifier, NULL)) AS MAPIBinariesPart,
		m.Body, m.BodyDataType, m.Rtf, m.TransportHeader, m.TransportHeaderDataType
	FROM Messages m LEFT JOIN MessageParts p ON p.MessageID = m.Identifier AND p.StoreID = m.StoreID
	WHERE m.Identifier = MessageID AND m.StoreID = StoreID GROUP BY m.Identifier, m.StoreID$$
CREATE PROCEDURE Message_GetParts(IN MessageID BIGINT, IN StoreID INT, IN PartID BIGINT)
	SELECT p.Identifier, p.Checksum, p.Type, p.Compression, p.DataLocation, p.Data FROM MessageParts p
	WHERE (PartID IS NULL OR p.Identifier = PartID) AND (MessageID IS NULL OR (p.MessageID = MessageID AND p.StoreID = StoreID))
	ORDER BY p.Type$$
CREATE PROCEDURE Message_AddExchangeData(IN MessageID BIGINT, IN StoreID INT, IN SourceKey VARBINARY(255), IN ChangeKey VARBINARY(255),
	IN LastModified DATETIME(3), IN SecurityDescriptorChecksum CHAR(36))
BEGIN
	DECLARE Versions INT;
	SET Versions = (SELECT COUNT(*) FROM Messages m WHERE m.StoreID = StoreID AND m.SourceKey = SourceKey AND m.Identifier <> MessageID);
	UPDATE Messages m SET m.SourceKey = SourceKey, m.ChangeKey = ChangeKey, m.LastModified = LastModified,
		m.SecurityDescriptorChecksum = SecurityDescriptorChecksum, m.Version = Versions, m.HasVersions = Versions > 0
	WHERE m.Identifier = MessageID AND m.StoreID = StoreID;
	UPDATE Messages m SET m.HasVersions = 1 WHERE Versions > 0 AND m.StoreID = StoreID AND m.SourceKey = SourceKey;
END$$
CREATE PROCEDURE Message_AddEmbedded(IN StoreID INT, IN MessageID BIGINT, IN AttachmentID INT, IN EmbeddedMessageID BIGINT,
	IN DisplayName VARCHAR(512), IN RenderingPosition INT)
	INSERT INTO Attachments (Identifier, MessageID, StoreID, EmbeddedMessageID, DisplayName, Method, RenderingPosition)
	VALUES (AttachmentID, MessageID, StoreID, EmbeddedMessageID, DisplayName, 5, RenderingPosition)$$
CREATE PROCEDURE Message_Remove(IN MessageID BIGINT, IN StoreID INT)
BEGIN
	DELETE FROM MessageParts WHERE MessageParts.MessageID = MessageID AND MessageParts.StoreID = StoreID;
	DELETE FROM Attachments WHERE Attachments.MessageID = MessageID AND Attachments.StoreID = StoreID;
	DELETE FROM Recipients WHERE Recipients.MessageID = MessageID AND Recipients.StoreID = StoreID;
	DELETE FROM Senders WHERE Senders.MessageID = MessageID AND Senders.StoreID = StoreID;
	DELETE FROM Receivers WHERE Receivers.MessageID = MessageID AND Receivers.StoreID = StoreID;
	DELETE FROM Messages WHERE Messages.Identifier = MessageID AND Messages.StoreID = StoreID;
END$$
-- Approved deletion: the content goes, the row stays with who removed it and why.
CREATE PROCEDURE Message_ComplianceAdjust(IN MessageID BIGINT, IN StoreID INT, IN ComplianceSID VARBINARY(512),
	IN ComplianceDescription VARCHAR(4000), OUT Adjusted BOOLEAN)
BEGIN
	DELETE FROM MessageParts WHERE MessageParts.MessageID = MessageID AND MessageParts.StoreID = StoreID;
	DELETE FROM Attachments WHERE Attachments.MessageID = MessageID AND Attachments.StoreID = StoreID;
	UPDATE Messages m SET m.Subject = '', m.FromDisplayName = '', m.Body = NULL, m.Rtf = NULL, m.TransportHeader = NULL,
		m.ComplianceSID = ComplianceSID, m.ComplianceDescription = ComplianceDescription, m.ComplianceDate = UTC_TIMESTAMP(3)
	WHERE m.Identifier = MessageID AND m.StoreID = StoreID AND m.ComplianceDate IS NULL;
	SET Adjusted = ROW_COUNT() > 0;
END$$
CREATE PROCEDURE Message_Get(IN MessageID BIGINT, IN StoreID INT, IN StoreKey CHAR(36))
	SELECT * FROM MessageView v WHERE v.Identifier = MessageID AND (StoreID IS NULL OR v.StoreID = StoreID)
		AND (StoreKey IS NULL OR v.StoreKey = StoreKey)$$
CREATE PROCEDURE Message_GetIDs(IN AfterID BIGINT, IN StoreID INT, IN MaxCount INT)
	SELECT m.Identifier, m.StoreID FROM Messages m WHERE m.StoreID = StoreID AND m.Identifier > IFNULL(AfterID, -1)
	ORDER BY m.Identifier LIMIT MaxCount$$
CREATE PROCEDURE Message_GetVersions(IN MessageID BIGINT, IN StoreID INT)
	SELECT v.Identifier, v.StoreID FROM Messages m JOIN Messages v ON v.StoreID = m.StoreID AND v.SourceKey = m.SourceKey
	WHERE m.Identifier = MessageID AND m.StoreID = StoreID AND v.Identifier <> m.Identifier ORDER BY v.Version$$
CREATE PROCEDURE Message_GetEmbedded(IN MessageID BIGINT, IN StoreID INT)
	SELECT v.*, a.Identifier AS AttachmentID FROM Attachments a JOIN MessageView v ON v.Identifier = a.EmbeddedMessageID
	WHERE a.MessageID = MessageID AND a.StoreID = StoreID$$
CREATE PROCEDURE Message_GetEmbeddedParent(IN MessageID BIGINT, IN StoreID INT)
	SELECT v.* FROM Attachments a JOIN MessageView v ON v.Identifier = a.MessageID AND v.StoreID = a.StoreID
	WHERE a.EmbeddedMessageID = MessageID AND a.StoreID = StoreID$$
CREATE PROCEDURE Message_GetEmbeddedIdentifiers(IN MessageID BIGINT, IN StoreID INT, IN AttachmentID INT)
	SELECT a.EmbeddedMessageID, a.StoreID, a.Identifier AS AttachmentID FROM Attachments a
	WHERE a.MessageID = MessageID AND a.StoreID = StoreID AND a.EmbeddedMessageID IS NOT NULL
		AND (AttachmentID IS NULL OR a.Identifier = AttachmentID)$$
CREATE PROCEDURE Message_GetNonIndexed(IN AfterID BIGINT, IN StoreID INT, IN MaxCount INT)
	SELECT v.* FROM MessageView v
	WHERE v.Identifier >= IFNULL(AfterID, 0) AND (StoreID IS NULL OR v.StoreID = StoreID)
		AND IFNULL(v.IndexVersion, -1) < (SELECT IFNULL(MAX(CAST(c.DATA AS SIGNED)), 0) FROM `System` c WHERE c.Identifier = 270532611)
	ORDER BY v.Identifier LIMIT MaxCount$$
CREATE PROCEDURE Message_SetIndexed(IN MessageID BIGINT, IN StoreID INT)
	UPDATE Messages m SET m.DateIndexed = UTC_TIMESTAMP(3),
		m.IndexVersion = (SELECT IFNULL(MAX(CAST(c.DATA AS SIGNED)), 0) FROM `System` c WHERE c.Identifier = 270532611)
	WHERE m.Identifier = MessageID AND m.StoreID = StoreID$$
CREATE PROCEDURE Message_GetRecipients(IN MessageID BIGINT, IN StoreID INT)
	SELECT r.Number, r.Type, r.DisplayType, a.DisplayName, a.SMTPAddress, a.NativeAddress FROM Recipients r
	LEFT JOIN Addresses a ON a.AddressKey = r.AddressKey WHERE r.MessageID = MessageID AND r.StoreID = StoreID ORDER BY r.Number$$
CREATE PROCEDURE Message_GetAttachments(IN MessageID BIGINT, IN StoreID INT)
	SELECT * FROM AttachmentView v WHERE v.MessageID = MessageID AND v.StoreID = StoreID ORDER BY v.Identifier$$
CREATE PROCEDURE Message_GetExchangeKeys(IN MessageID BIGINT, IN StoreID INT)
	SELECT m.Identifier, m.StoreID, m.MessageClass, m.Version, m.LastModified, m.SourceKey, m.ChangeKey, m.SecurityDescriptorChecksum
	FROM Messages m WHERE m.Identifier = MessageID AND m.StoreID = StoreID$$
CREATE PROCEDURE Message_GetExchange(IN StoreID INT, IN RecordKey VARBINARY(255), IN SourceKey VARBINARY(255), IN ChangeKey VARBINARY(255))
	SELECT v.* FROM MessageView v JOIN Stores s ON s.Identifier = v.StoreID
	WHERE (StoreID IS NULL OR v.StoreID = StoreID) AND (RecordKey IS NULL OR s.RecordKey = RecordKey) AND v.SourceKey = SourceKey
		AND (ChangeKey IS NULL OR v.ChangeKey = ChangeKey)
	ORDER BY v.Version DESC$$
CREATE PROCEDURE Message_SetFolder(IN MessageID BIGINT, IN StoreID INT, IN FolderID BIGINT)
	UPDATE Messages m SET m.FolderID = FolderID, m.Status = 0 WHERE m.Identifier = MessageID AND m.StoreID = StoreID$$
CREATE PROCEDURE Message_SetStatus(IN SourceKey VARBINARY(255), IN Status INT, IN StoreID INT)
	UPDATE Messages m SET m.Status = Status WHERE m.StoreID = StoreID AND m.SourceKey = SourceKey$$
CREATE PROCEDURE Message_ExchangeMove(IN SourceKey VARBINARY(255), IN DestinationSourceKey VARBINARY(255), IN StoreID INT)
	UPDATE Messages m SET m.SourceKey = DestinationSourceKey WHERE m.StoreID = StoreID AND m.SourceKey = SourceKey$$
CREATE PROCEDURE Message_AddToExcludedList(IN StoreID INT, IN SourceKey VARBINARY(255), IN MessageClass VARCHAR(255),
	IN DateCreated DATETIME(3))
	REPLACE INTO ExcludedMessages (StoreID, SourceKey, MessageClass, DateCreated) VALUES (StoreID, SourceKey, MessageClass, DateCreated)$$

-- Addresses of a message
CREATE PROCEDURE Sender_Add(IN AddressID BIGINT, IN MessageID BIGINT, IN StoreID INT, IN Type SMALLINT)
	INSERT INTO Senders (AddressID, MessageID, StoreID, Type) VALUES (AddressID, MessageID, StoreID, Type)$$
CREATE PROCEDURE Receiver_Add(IN AddressID BIGINT, IN MessageID BIGINT, IN StoreID INT, IN Type SMALLINT)
	INSERT INTO Receivers (AddressID, MessageID, StoreID, Type) VALUES (AddressID, MessageID, StoreID, Type)$$
CREATE PROCEDURE Recipient_Add(IN Number INT, IN MessageID BIGINT, IN StoreID INT, IN Type INT, IN DisplayType INT, IN AddressKey CHAR(36))
	INSERT INTO Recipients (Number, MessageID, StoreID, Type, DisplayType, AddressKey)
	VALUES (Number, MessageID, StoreID, Type, DisplayType, AddressKey)$$

-- Attachments; the file of an AttachmentData row lies under the configured attachment root.
CREATE PROCEDURE Attachment_Add(IN StoreID INT, IN MessageID BIGINT, IN AttachmentID INT, IN AttachmentDataID BIGINT,
	IN DisplayName VARCHAR(512), IN Extension VARCHAR(64), IN Method INT, IN ContentType VARCHAR(255), IN ContentID VARBINARY(1024),
	IN ContentLocation VARBINARY(2048), IN RenderingPosition INT, IN Flags INT)
BEGIN
	INSERT INTO Attachments (Identifier, MessageID, StoreID, AttachmentDataID, DisplayName, Extension, Method, ContentType, ContentID,
		ContentLocation, RenderingPosition, Flags)
	VALUES (AttachmentID, MessageID, StoreID, AttachmentDataID, DisplayName, Extension, Method, ContentType, ContentID, ContentLocation,
		RenderingPosition, Flags);
	UPDATE Messages m SET m.Flags = m.Flags | 2 WHERE m.Identifier = MessageID AND m.StoreID = StoreID;
END$$
CREATE PROCEDURE Attachment_AddData(IN Checksum CHAR(36), IN Size BIGINT, IN DataLocation INT, IN Data VARBINARY(1024),
	OUT AttachmentDataID BIGINT, OUT Instances INT)
BEGIN
	SET AttachmentDataID = (SELECT d.Identifier FROM AttachmentData d WHERE d.Checksum = Checksum);
	IF AttachmentDataID IS NULL THEN
		INSERT INTO AttachmentData (Checksum, Size, DataLocation, Data) VALUES (Checksum, Size, DataLocation, Data);
		SET AttachmentDataID = LAST_INSERT_ID(), Instances = 1;
	ELSE
		UPDATE AttachmentData d SET d.Instances = d.Instances + 1 WHERE d.Identifier = AttachmentDataID;
		SET Instances = (SELECT d.Instances FROM AttachmentData d WHERE d.Identifier = AttachmentDataID);
	END IF;
END$$
CREATE PROCEDURE Attachment_Get(IN AttachmentID INT, IN MessageID BIGINT, IN StoreID INT, IN StoreKey CHAR(36))
	SELECT * FROM AttachmentView v WHERE v.Identifier = AttachmentID AND v.MessageID = MessageID
		AND (StoreID IS NULL OR v.StoreID = StoreID) AND (StoreKey IS NULL OR v.StoreKey = StoreKey)$$
CREATE PROCEDURE Attachment_SetIndexed(IN AttachmentID INT, IN MessageID BIGINT, IN StoreID INT, IN Indexed BOOLEAN)
	UPDATE AttachmentData d JOIN Attachments a ON a.AttachmentDataID = d.Identifier
	SET d.Indexed = Indexed, d.IndexVersion = (SELECT IFNULL(MAX(CAST(c.DATA AS SIGNED)), 0) FROM `System` c WHERE c.Identifier = 270532611)
	WHERE a.Identifier = AttachmentID AND a.MessageID = MessageID AND a.StoreID = StoreID$$
CREATE PROCEDURE Attachment_GetRoot(IN AttachmentID INT, IN MessageID BIGINT, IN StoreID INT)
	SELECT (SELECT c.DATA FROM `System` c WHERE c.Identifier = 268501022 LIMIT 1) AS Root, v.DataLocation
	FROM AttachmentView v WHERE v.Identifier = AttachmentID AND v.MessageID = MessageID AND v.StoreID = StoreID$$
CREATE PROCEDURE Attachment_GetRelatedMessages(IN AttachmentDataID BIGINT, IN StoreID INT)
	SELECT DISTINCT a.MessageID AS identifier, a.StoreID AS storeid FROM Attachments a
	WHERE a.AttachmentDataID = AttachmentDataID AND a.StoreID = StoreID$$

CREATE PROCEDURE ExternalSubscriber_Get(IN SubscriberUID CHAR(36), IN PropertyTag INT, IN Counter INT, IN Value VARBINARY(512))
	SELECT e.MessageID, e.StoreID, e.Counter FROM ExternalSubscriptions e
	WHERE e.SubscriberUID = SubscriberUID AND e.PropertyTag = PropertyTag AND e.Value = Value AND e.Counter > Counter
	ORDER BY e.Counter$$
CREATE PROCEDURE ExternalSubscriber_Add(IN SubscriberUID CHAR(36), IN PropertyTag INT, IN Value VARBINARY(512), IN MessageID BIGINT, IN StoreID INT)
	INSERT INTO ExternalSubscriptions (SubscriberUID, PropertyTag, Value, Counter, MessageID, StoreID)
	SELECT SubscriberUID, PropertyTag, Value, IFNULL(MAX(e.Counter), 0) + 1, MessageID, StoreID FROM ExternalSubscriptions e
	WHERE e.SubscriberUID = SubscriberUID AND e.PropertyTag = PropertyTag$$

-- Revision (compliance) log; a session is the Identifier of its first entry.
CREATE PROCEDURE Revision_AddEntry(IN LoginID INT, IN Type SMALLINT, IN Description VARCHAR(4000), INOUT SessionID INT, OUT EntryID INT)
BEGIN
	INSERT INTO RevisionLog (SessionID, LoginID, Type, Date, Description) VALUES (SessionID, LoginID, Type, UTC_TIMESTAMP(3), Description);
	SET EntryID = LAST_INSERT_ID(), SessionID = IFNULL(SessionID, EntryID);
	UPDATE RevisionLog r SET r.SessionID = SessionID WHERE r.Identifier = EntryID;
END$$
CREATE PROCEDURE Revision_AddItemEntry(IN EntryID INT, IN MessageID BIGINT, IN StoreID INT)
	INSERT INTO RevisionItems (EntryID, MessageID, StoreID) VALUES (EntryID, MessageID, StoreID)$$
CREATE PROCEDURE Revision_AddStoreEntry(IN EntryID INT, IN StoreID INT)
	INSERT INTO RevisionStores (EntryID, StoreID) VALUES (EntryID, StoreID)$$
CREATE PROCEDURE Revision_GetEntryItems(IN EntryID INT)
	SELECT i.MessageID, i.StoreID FROM RevisionItems i WHERE i.EntryID = EntryID
	UNION ALL SELECT NULL, s.StoreID FROM RevisionStores s WHERE s.EntryID = EntryID$$
CREATE PROCEDURE Revision_GetEntries(IN LoginID INT, IN SessionID INT, IN Start DATETIME(3), IN Stop DATETIME(3))
	SELECT r.Identifier, r.SessionID, r.Type, r.Date, r.Description, r.LoginID AS loginID FROM RevisionLog r
	WHERE (LoginID IS NULL OR r.LoginID = LoginID) AND (SessionID IS NULL OR r.SessionID = SessionID) AND r.Date BETWEEN Start AND Stop
	ORDER BY r.Identifier$$
CREATE PROCEDURE Revision_GetRequests(IN Chain CHAR(36))
	SELECT * FROM RevisionRequests r WHERE Chain IS NULL OR r.Chain = Chain ORDER BY r.Date$$
CREATE PROCEDURE Revision_AddRequest(IN Identifier CHAR(36), IN Chain CHAR(36), IN StoreID INT, IN MessageID BIGINT, IN AttachmentID INT,
	IN Type SMALLINT, IN Description VARCHAR(4000))
	INSERT INTO RevisionRequests (Identifier, Chain, StoreID, MessageID, AttachmentID, Type, Date, Description)
	VALUES (Identifier, Chain, StoreID, MessageID, AttachmentID, Type, UTC_TIMESTAMP(3), Description)$$
CREATE PROCEDURE Revision_DeleteRequest(IN Identifier CHAR(36))
	DELETE FROM RevisionRequests WHERE RevisionRequests.Identifier = Identifier$$
CREATE PROCEDURE Revision_DeleteStoreRequests(IN StoreID INT)
	DELETE FROM RevisionRequests WHERE RevisionRequests.StoreID = StoreID$$

-- Mailboxes and journal accounts managed per directory domain (the parent object's GUID)
CREATE PROCEDURE MBX_Manage(IN ObjectGUID CHAR(36), IN DomainGUID CHAR(36), IN DN VARCHAR(2048), IN Tag VARCHAR(255), IN State SMALLINT)
BEGIN
	-- The domain's DNS name is the DN's dc= parts joined with dots.
	INSERT IGNORE INTO ADDomains (ObjectGUID, DomainName)
	VALUES (DomainGUID, SUBSTRING(REPLACE(LOWER(SUBSTRING(DN, LOCATE('dc=', DN))), ',dc=', '.'), 4));
	INSERT INTO ADManagedObjects (ObjectGUID, ADDomainID, DN, Tag, State)
	VALUES (ObjectGUID, (SELECT d.Identifier FROM ADDomains d WHERE d.ObjectGUID = DomainGUID), DN, Tag, State)
	ON DUPLICATE KEY UPDATE DN = VALUES(DN), Tag = VALUES(Tag), State = VALUES(State),
		ADDomainID = (SELECT d.Identifier FROM ADDomains d WHERE d.ObjectGUID = DomainGUID);
END$$
CREATE PROCEDURE MBX_SetJournaling(IN ObjectGUID CHAR(36), IN Journal BOOLEAN, IN ThreadPriorityLowHoursStart VARCHAR(16),
	IN ThreadPriorityLowHoursEnd VARCHAR(16), IN DisabledHoursStart VARCHAR(16), IN DisabledHoursEnd VARCHAR(16),
	IN DeleteItemsAfterImport BOOLEAN, IN Enabled BOOLEAN, IN LogOnType INT)
	UPDATE ADManagedObjects o SET o.Journal = Journal,
		o.ThreadPriorityLowHoursStart = IFNULL(ThreadPriorityLowHoursStart, o.ThreadPriorityLowHoursStart),
		o.ThreadPriorityLowHoursEnd = IFNULL(ThreadPriorityLowHoursEnd, o.ThreadPriorityLowHoursEnd),
		o.DisabledHoursStart = IFNULL(DisabledHoursStart, o.DisabledHoursStart), o.DisabledHoursEnd = IFNULL(DisabledHoursEnd, o.DisabledHoursEnd),
		o.DeleteItemsAfterImport = DeleteItemsAfterImport, o.Enabled = Enabled, o.LogOnType = LogOnType
	WHERE o.ObjectGUID = ObjectGUID$$
CREATE PROCEDURE MBX_RemoveJournaling(IN ObjectGUID CHAR(36), IN ADDomainID INT)
	UPDATE ADManagedObjects o SET o.Journal = 0, o.Enabled = 0 WHERE o.ObjectGUID = ObjectGUID AND o.ADDomainID = ADDomainID$$
CREATE PROCEDURE MBX_SetProcessDate(IN ObjectGUID CHAR(36), IN LastProcessed DATETIME(3))
	UPDATE ADManagedObjects o SET o.LastProcessed = LastProcessed WHERE o.ObjectGUID = ObjectGUID$$
CREATE PROCEDURE MBX_GetJournalingObjects(IN ObjectGUID CHAR(36))
	SELECT o.ObjectGUID AS Identifier, o.*, d.DomainName FROM ADManagedObjects o JOIN ADDomains d ON d.Identifier = o.ADDomainID
	WHERE o.Journal AND (ObjectGUID IS NULL OR o.ObjectGUID = ObjectGUID)$$
CREATE PROCEDURE MBX_GetDomains()
	SELECT * FROM ADDomains ORDER BY DomainName$$
-- A mailbox is managed when its State is checked (1).
CREATE PROCEDURE MBX_GetManagableMailboxes(IN ADDomainID INT)
	SELECT o.ObjectGUID AS Identifier, o.*, d.DomainName FROM ADManagedObjects o JOIN ADDomains d ON d.Identifier = o.ADDomainID
	WHERE o.ADDomainID = ADDomainID AND o.State = 1 AND NOT o.Journal$$
CREATE PROCEDURE MBX_GetExceptionLog()
	SELECT e.DN, e.Domain, e.Date, e.Message, e.Type, e.ObjectType FROM ADExceptionLog e ORDER BY e.Date DESC$$
CREATE PROCEDURE MBX_ClearExceptionLog()
	DELETE FROM ADExceptionLog$$

CREATE PROCEDURE ExchangeServer_Get(IN LegacyDN VARCHAR(760))
	SELECT * FROM ExchangeServers s WHERE s.LegacyDN = LegacyDN$$
CREATE PROCEDURE ExchangeServer_Set(IN LegacyDN VARCHAR(760), IN Name VARCHAR(255), IN Enabled BOOLEAN, IN LogOnType INT)
	REPLACE INTO ExchangeServers (LegacyDN, Name, Enabled, LogOnType) VALUES (LegacyDN, Name, Enabled, LogOnType)$$

-- Storage management environments
CREATE PROCEDURE StorageManagement_Add(IN EnviromentID VARBINARY(255), IN EnviromentNumber SMALLINT, IN Enabled BOOLEAN, IN Type SMALLINT)
	INSERT INTO StorageManagement (EnviromentID, EnviromentNumber, Enabled, Type) VALUES (EnviromentID, EnviromentNumber, Enabled, Type)$$
CREATE PROCEDURE StorageManagement_GetID(IN EnviromentID VARBINARY(255), IN EnviromentNumber INT)
	SELECT * FROM StorageManagement s WHERE s.EnviromentID = EnviromentID AND s.EnviromentNumber = EnviromentNumber$$
CREATE PROCEDURE StorageManagement_GetEnabledEnviroments()
	SELECT DISTINCT s.EnviromentNumber FROM StorageManagement s WHERE s.Enabled ORDER BY s.EnviromentNumber$$
CREATE PROCEDURE StorageManagement_GetAllInEnviroment(IN EnviromentNumber INT)
	SELECT * FROM StorageManagement s WHERE s.EnviromentNumber = EnviromentNumber$$
CREATE PROCEDURE StorageManagement_DeleteID(IN EnviromentID VARBINARY(255), IN EnviromentNumber INT)
	DELETE FROM StorageManagement WHERE StorageManagement.EnviromentID = EnviromentID
		AND StorageManagement.EnviromentNumber = EnviromentNumber$$
CREATE PROCEDURE StorageManagement_DeleteAllInEnviroment(IN EnviromentNumber INT)
	DELETE FROM StorageManagement WHERE StorageManagement.EnviromentNumber = EnviromentNumber$$
CREATE PROCEDURE StorageManagement_UpdateID(IN EnviromentID VARBINARY(255), IN EnviromentNumber INT, IN Enabled BOOLEAN)
	UPDATE StorageManagement s SET s.Enabled = Enabled WHERE s.EnviromentID = EnviromentID AND s.EnviromentNumber = EnviromentNumber$$

DELIMITER ;
