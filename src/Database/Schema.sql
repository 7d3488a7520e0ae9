-- The program's database (SQL Server). A segment's FileId and a current-version row's FileId
-- are the ID of their hAuDbFiles row.
CREATE TABLE dbo.hAuDbFiles (
    ID int IDENTITY(1,1) NOT NULL,
    FileId int NULL,
    FileName nvarchar(260) NOT NULL,
    FileNote nvarchar(max) NULL,
    Location nvarchar(max) NULL,
    SchemaId int NOT NULL,
    TypeId tinyint NOT NULL,
    FileVersion int NULL,
    InjectionDate datetime NULL,
    CONSTRAINT PK_hAuDbFiles PRIMARY KEY (ID)
);

CREATE TABLE dbo.hAuDbFiles_CurrentVersion (
    FileId int NOT NULL,
    CONSTRAINT PK_hAuDbFiles_CurrentVersion PRIMARY KEY (FileId)
);

CREATE TABLE dbo.hAuDbFileSegments (
    FileId int NOT NULL,
    FilePartIndex int NOT NULL,
    FileSegmentIndex int NOT NULL,
    FileData varbinary(max) NOT NULL,
    CONSTRAINT PK_hAuDbFileSegments PRIMARY KEY (FileId, FilePartIndex, FileSegmentIndex)
);
