CREATE TABLE IF NOT EXISTS "Alarm" (alarmId INTEGER PRIMARY KEY AUTOINCREMENT, type TEXT, name TEXT, status TEXT, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "Configuration" (configId INTEGER PRIMARY KEY AUTOINCREMENT, section TEXT, name TEXT, value TEXT);
CREATE TABLE IF NOT EXISTS "CustomEventLog" (customEventLogId INTEGER PRIMARY KEY AUTOINCREMENT, createAt TEXT, sourceIP TEXT, eventName TEXT, severity TEXT, eventCondition TEXT, isEnable INTEGER, notification INTEGER, notificationType TEXT, model TEXT, MACAddress TEXT, msg TEXT);
CREATE TABLE IF NOT EXISTS "DefaultEvent" (defaultEventId INTEGER PRIMARY KEY AUTOINCREMENT, eventName TEXT, severity TEXT, condition TEXT);
CREATE TABLE IF NOT EXISTS "Device" (deviceId INTEGER PRIMARY KEY AUTOINCREMENT, model TEXT, MACAddress TEXT, IPAddress TEXT, netmask TEXT, gateway TEXT, hostname TEXT, kernel TEXT, ap TEXT);
CREATE TABLE IF NOT EXISTS "DeviceAuth" (deviceAuthId INTEGER PRIMARY KEY AUTOINCREMENT, username TEXT, password TEXT, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "DeviceCommunity" (deviceCommunityId INTEGER PRIMARY KEY AUTOINCREMENT, snmpVer TEXT, readCommunity TEXT, writeCommunity TEXT, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "DeviceScan" (scanDeviceId INTEGER PRIMARY KEY AUTOINCREMENT, MACAddress TEXT, IPAddress TEXT, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "Event" (eventId INTEGER PRIMARY KEY AUTOINCREMENT, createAt TEXT, type TEXT, model TEXT, IPAddress TEXT, MACAddress TEXT, msg TEXT, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "Group" (groupId INTEGER PRIMARY KEY AUTOINCREMENT, groupName TEXT);
CREATE TABLE IF NOT EXISTS "GroupedDevice" (groupedDeviceId INTEGER PRIMARY KEY AUTOINCREMENT, groupId INTEGER, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "IPRange" (ipRangeId INTEGER PRIMARY KEY AUTOINCREMENT, startIP TEXT, endIP TEXT, isActive INTEGER);
CREATE TABLE IF NOT EXISTS "RegisterEvent" (rEventId INTEGER PRIMARY KEY AUTOINCREMENT, rCreateAt TEXT, rEventName TEXT, rSeverity TEXT, rEventCondition TEXT, rIsEnable INTEGER, rNotification INTEGER, rPort TEXT, rTraffic TEXT, rCondition TEXT, rPercentage TEXT, rNotificationType TEXT, model TEXT, IPAddress TEXT, MACAddress TEXT, deviceId INTEGER);
CREATE TABLE IF NOT EXISTS "ScheduleBackup" (scheduleId INTEGER PRIMARY KEY AUTOINCREMENT, scheduleName TEXT, frequency INTEGER, scheduleDate TEXT, scheduleTime TEXT, weeekDay INTEGER, customFrequency INTEGER);
CREATE TABLE IF NOT EXISTS "ScheduledDevice" (ScheduledDeviceId INTEGER PRIMARY KEY AUTOINCREMENT, scheduleId INTEGER, deviceId INTEGER, scheduleStatus TEXT);
CREATE TABLE IF NOT EXISTS "Syslog" (syslogId INTEGER PRIMARY KEY AUTOINCREMENT, createAt TEXT, facility INTEGER, severity INTEGER, tag TEXT, sourceIP TEXT, upTime TEXT, message TEXT);
CREATE TABLE IF NOT EXISTS "TelegramUsers" (userId INTEGER PRIMARY KEY AUTOINCREMENT, telegramId TEXT, telegramName TEXT, telegramType TEXT);
CREATE TABLE IF NOT EXISTS "TopologyEdges" (id INTEGER PRIMARY KEY AUTOINCREMENT, link TEXT, portName TEXT, groupId REAL, remotePortName TEXT);
CREATE TABLE IF NOT EXISTS "TopologyNodes" (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, groupId REAL, x REAL, y REAL);
CREATE TABLE IF NOT EXISTS "Trap" (trapId INTEGER PRIMARY KEY AUTOINCREMENT, createAt TEXT, version INTEGER, sourceIP TEXT, community TEXT, enterprise TEXT, specific INTEGER, generic INTEGER, upTime INTEGER, msg TEXT, varbinds TEXT);
CREATE TABLE IF NOT EXISTS "UserManagement" (UserId INTEGER PRIMARY KEY AUTOINCREMENT, firstName TEXT, lastName TEXT, emailId TEXT, username TEXT, password TEXT, userType TEXT, readPermission INTEGER, writePermission INTEGER, createdBy TEXT, createdAt TEXT);
INSERT OR IGNORE INTO "DefaultEvent" (defaultEventId, eventName, severity, condition) VALUES
    (1, 'Cold Start', 'Warning', 'Cold Start'),
    (2, 'Warm Start', 'Warning', 'Warm Start'),
    (3, 'Port Link Down', 'Critical', 'Port Link Down'),
    (4, 'Port Link Up', 'Information', 'Port Link Up'),
    (5, 'Authentication failure', 'Warning', 'Authentication failure');
