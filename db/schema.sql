-- Schema and seed rows of the TDS database (MariaDB). Loaded by db/setup.sh; the tests load it again before each case.
DROP TABLE IF EXISTS data_audit, audit_trail, deductee_transaction, cert_details, deductee, default_settings,
    tax_sections, states, user_features, user_rights, users, deductor, branch;

CREATE TABLE branch (BranchID INT PRIMARY KEY, BranchName VARCHAR(100) NOT NULL, ParentBranchID INT NOT NULL DEFAULT 0,
    IsExcludeChallan BOOL NOT NULL DEFAULT 0);
CREATE TABLE deductor (DeductorID INT AUTO_INCREMENT PRIMARY KEY, BranchID INT NOT NULL, DeductorName VARCHAR(100) NOT NULL,
    TAN CHAR(10) NOT NULL, IsDTAssigned BOOL NOT NULL DEFAULT 1);
CREATE TABLE users (UserID INT PRIMARY KEY, LoginName VARCHAR(50) NOT NULL UNIQUE, BranchID INT NOT NULL,
    IsSuperAdmin BOOL NOT NULL DEFAULT 0, IsBranchAdmin BOOL NOT NULL DEFAULT 0);
CREATE TABLE user_rights (UserID INT NOT NULL, PageName VARCHAR(50) NOT NULL, ControlName VARCHAR(50) NOT NULL,
    PRIMARY KEY (UserID, PageName, ControlName));
CREATE TABLE user_features (UserID INT NOT NULL, FeatureName VARCHAR(50) NOT NULL, IsAssigned BOOL NOT NULL,
    PRIMARY KEY (UserID, FeatureName));
CREATE TABLE states (StateID INT PRIMARY KEY, StateName VARCHAR(60) NOT NULL);
CREATE TABLE tax_sections (SectionId INT PRIMARY KEY, SectionName VARCHAR(10) NOT NULL, Description VARCHAR(100) NOT NULL,
    FormType INT NOT NULL);
CREATE TABLE default_settings (DefaultPan VARCHAR(10) NOT NULL, EnableReference BOOL NOT NULL, Pan VARCHAR(10) NOT NULL DEFAULT '');
CREATE TABLE deductee (DeducteeID INT AUTO_INCREMENT PRIMARY KEY, BranchID INT NOT NULL, SerialNumber INT NOT NULL,
    Salutation INT NOT NULL, DeducteeName VARCHAR(100) NOT NULL, Address1 VARCHAR(100), Address2 VARCHAR(100),
    Address3 VARCHAR(100), Address4 VARCHAR(100), Address5 VARCHAR(100), StateID INT NOT NULL, PinCode VARCHAR(6),
    IsApplicable26 BOOL NOT NULL, IsApplicable27 BOOL NOT NULL, IsApplicable27E BOOL NOT NULL, PhoneNumber VARCHAR(20),
    MobileNo VARCHAR(20), EmailAddress VARCHAR(100), PAN VARCHAR(10) NOT NULL, PANReference VARCHAR(20) NOT NULL DEFAULT '',
    PanStatus VARCHAR(100), DeducteeCode INT NOT NULL, IsTransporter BOOL NOT NULL, ReferenceNumber VARCHAR(50),
    FAX VARCHAR(20), ContactPersonName VARCHAR(100), PersonDesignation VARCHAR(100), BenificiaryAccNo VARCHAR(30),
    IFSCCode VARCHAR(11), Status INT NOT NULL DEFAULT 0, BankName VARCHAR(100), BranchName VARCHAR(100),
    MakeTDSFromFirstPay BOOL NOT NULL DEFAULT 0, STRegNo VARCHAR(20), GSTIN VARCHAR(15), TaxRate DOUBLE NOT NULL DEFAULT -1,
    TaxRateLimit DOUBLE NOT NULL DEFAULT 0, EntryBranchID INT, EntryDate DATETIME, CreatedOn DATETIME NOT NULL,
    IsUsedInCorrection BOOL NOT NULL DEFAULT 0);
CREATE TABLE cert_details (CertDetailID INT AUTO_INCREMENT PRIMARY KEY, DeducteeID INT NOT NULL, SectionID INT NOT NULL,
    CertLimit DOUBLE NOT NULL, tdsRate DOUBLE NOT NULL, CertNo VARCHAR(20) NOT NULL, ValidFrom DATE NOT NULL, ValidTo DATE NOT NULL);
CREATE TABLE deductee_transaction (TransactionID INT AUTO_INCREMENT PRIMARY KEY, DeducteeID INT NOT NULL, CertDetailID INT,
    SectionID INT NOT NULL, Amount DECIMAL(15,2) NOT NULL, TDSAmount DECIMAL(15,2) NOT NULL, PaymentDate DATE NOT NULL);
CREATE TABLE audit_trail (AuditID INT AUTO_INCREMENT PRIMARY KEY, TableName VARCHAR(50) NOT NULL, RecordID INT NOT NULL,
    AuditType INT NOT NULL, UserID INT NOT NULL, AuditDate DATETIME NOT NULL, AuditRemarks VARCHAR(500));
CREATE TABLE data_audit (DataAuditID INT AUTO_INCREMENT PRIMARY KEY, EventCode VARCHAR(30) NOT NULL, UserID INT NOT NULL,
    AuditText VARCHAR(500) NOT NULL, BranchID INT NOT NULL, AuditDate DATETIME NOT NULL);

INSERT INTO branch VALUES (1, 'Head Office', 0, 0), (2, 'Chennai Main', 1, 0), (3, 'Madurai', 1, 0);
INSERT INTO deductor (BranchID, DeductorName, TAN) VALUES (1, 'Jalsano Bank Head Office', 'CHEJ00001A'),
    (2, 'Jalsano Bank Chennai Main', 'CHEJ00002B');
INSERT INTO users VALUES (1, 'admin', 2, 1, 1);
INSERT INTO user_rights VALUES (1, 'NonEmployee', 'Save'), (1, 'NonEmployee', 'Delete');
INSERT INTO user_features VALUES (1, 'ITDRequest', 1), (1, 'BulkDeduction', 1);
INSERT INTO default_settings VALUES ('PAN', 1, 'AAACJ1234K');
INSERT INTO states VALUES (1, 'ANDAMAN AND NICOBAR ISLANDS'), (2, 'ANDHRA PRADESH'), (3, 'ARUNACHAL PRADESH'), (4, 'ASSAM'),
    (5, 'BIHAR'), (6, 'CHANDIGARH'), (7, 'DADRA AND NAGAR HAVELI AND DAMAN AND DIU'), (9, 'DELHI'), (10, 'GOA'),
    (11, 'GUJARAT'), (12, 'HARYANA'), (13, 'HIMACHAL PRADESH'), (14, 'JAMMU AND KASHMIR'), (15, 'KARNATAKA'), (16, 'KERALA'),
    (17, 'LAKSHADWEEP'), (18, 'MADHYA PRADESH'), (19, 'MAHARASHTRA'), (20, 'MANIPUR'), (21, 'MEGHALAYA'), (22, 'MIZORAM'),
    (23, 'NAGALAND'), (24, 'ODISHA'), (25, 'PUDUCHERRY'), (26, 'PUNJAB'), (27, 'RAJASTHAN'), (28, 'SIKKIM'),
    (29, 'TAMIL NADU'), (30, 'TRIPURA'), (31, 'UTTAR PRADESH'), (32, 'WEST BENGAL'), (33, 'CHHATTISGARH'),
    (34, 'UTTARAKHAND'), (35, 'JHARKHAND'), (36, 'TELANGANA'), (37, 'LADAKH');
INSERT INTO tax_sections VALUES (1, '193', 'Interest on securities', 26), (2, '194', 'Dividends', 26),
    (3, '194A', 'Interest other than interest on securities', 26), (4, '194B', 'Winnings from lottery or crossword puzzle', 26),
    (5, '194BB', 'Winnings from horse race', 26), (6, '194C', 'Payments to contractors', 26),
    (7, '194D', 'Insurance commission', 26), (8, '194G', 'Commission on sale of lottery tickets', 26),
    (9, '194H', 'Commission or brokerage', 26), (10, '194I', 'Rent', 26), (11, '194J', 'Fees for professional or technical services', 26),
    (12, '194LA', 'Compensation on acquisition of immovable property', 26), (13, '195', 'Other sums payable to a non resident', 27),
    (14, '196B', 'Income from units to an offshore fund', 27), (15, '196C', 'Income from foreign currency bonds or GDR', 27),
    (16, '196D', 'Income of foreign institutional investors from securities', 27);
