-- Schema of the template database that the app copies on first start (assets/location.db3).
-- Columns stand in the order the scripts read them with "select *".
-- Remake the template with: sqlite3 assets/location.db3 < assets/location.sql
CREATE TABLE VerList(name TEXT PRIMARY KEY, version REAL, address TEXT, download INTEGER, term INTEGER, MD5 TEXT, lesson INTEGER);
CREATE TABLE studentInfo(SID INTEGER PRIMARY KEY, userName TEXT, password TEXT, eMail TEXT, headID TEXT, nickName TEXT, ClassID TEXT);
CREATE TABLE fileList(term INTEGER, filePath TEXT UNIQUE, zipName TEXT);
CREATE TABLE UpdataList(JsonData TEXT);
CREATE TABLE EmailList(id INTEGER, isRead INTEGER, title TEXT, date TEXT, top INTEGER, content TEXT);
CREATE TABLE RecordList(recordPath TEXT, accompaniment0 TEXT, Accompaniment1 TEXT, Accompaniment2 TEXT, upload INTEGER, uploadTime TEXT, playTime TEXT, musicID TEXT, musicName TEXT, recordTime TEXT);
