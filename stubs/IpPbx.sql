-- Sample IpPbx database for the SQL Server stand-in: the tables that CheckDbUpdate reads.
CREATE TABLE SchemaVersion (Version int NOT NULL);
INSERT INTO SchemaVersion VALUES (12), (13), (14);
CREATE TABLE Users (UserID int PRIMARY KEY, Name nvarchar(100) NOT NULL);
INSERT INTO Users VALUES (1, 'Operator'), (2, 'Anna Berger'), (3, 'Jonas Keller'), (4, 'Mia Schulz');
