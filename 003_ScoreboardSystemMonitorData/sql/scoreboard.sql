-- Schema of the scoreboard database (PostgreSQL). Functions stand for the stored procedures.

CREATE TABLE tblSystemUsers (
    UserName varchar(128) PRIMARY KEY,
    FirstName varchar(64),
    LastName varchar(64),
    Email varchar(256)
);

CREATE TABLE tblSystemStatusSubscriptions (
    SubscriberUserName varchar(128) NOT NULL,
    HostAddress varchar(64) NOT NULL,
    ClientAddress varchar(64) NOT NULL,
    Notes varchar(512),
    PRIMARY KEY (SubscriberUserName, HostAddress, ClientAddress)
);

CREATE TABLE tblClientActivities (
    HostAddress varchar(64) NOT NULL,
    ClientAddress varchar(64) NOT NULL,
    LastActivity timestamp NOT NULL,
    PRIMARY KEY (HostAddress, ClientAddress)
);

CREATE VIEW vwSystemClientActivityStatus AS
SELECT HostAddress, ClientAddress, TimeElapsed,
       CASE WHEN TimeElapsed >= 15 THEN 'Critical' WHEN TimeElapsed >= 5 THEN 'Alarm' ELSE 'Normal' END AS Status
FROM (SELECT HostAddress, ClientAddress,
             floor(extract(epoch FROM LOCALTIMESTAMP - LastActivity) / 60)::int AS TimeElapsed
      FROM tblClientActivities) a;

CREATE VIEW vwSystemNetworkStatusForMailerService AS
SELECT u.Email, s.SubscriberUserName AS UserName, u.LastName, u.FirstName, s.HostAddress,
       s.ClientAddress, s.Notes, c.TimeElapsed, c.Status
FROM tblSystemStatusSubscriptions s
LEFT JOIN tblSystemUsers u ON u.UserName = s.SubscriberUserName
LEFT JOIN vwSystemClientActivityStatus c ON c.HostAddress = s.HostAddress AND c.ClientAddress = s.ClientAddress;

CREATE FUNCTION spGetSystemStatusSubscriptions() RETURNS SETOF tblSystemStatusSubscriptions AS $$
    SELECT * FROM tblSystemStatusSubscriptions ORDER BY SubscriberUserName, HostAddress, ClientAddress;
$$ LANGUAGE sql;

CREATE FUNCTION spWriteSystemStatusSubscription(UserName text, HostAddress text, ClientAddress text, Notes text)
RETURNS void AS $$
    INSERT INTO tblSystemStatusSubscriptions VALUES ($1, $2, $3, $4)
    ON CONFLICT (SubscriberUserName, HostAddress, ClientAddress) DO UPDATE SET Notes = EXCLUDED.Notes;
$$ LANGUAGE sql;

CREATE FUNCTION spWriteClientActivity(HostAddress text, ClientAddress text) RETURNS void AS $$
    INSERT INTO tblClientActivities VALUES ($1, $2, LOCALTIMESTAMP)
    ON CONFLICT (HostAddress, ClientAddress) DO UPDATE SET LastActivity = EXCLUDED.LastActivity;
$$ LANGUAGE sql;

CREATE FUNCTION spWriteSystemUser(UserName text, FirstName text, LastName text, Email text) RETURNS void AS $$
    INSERT INTO tblSystemUsers VALUES ($1, $2, $3, $4)
    ON CONFLICT (UserName) DO UPDATE SET FirstName = EXCLUDED.FirstName, LastName = EXCLUDED.LastName,
        Email = EXCLUDED.Email;
$$ LANGUAGE sql;
