-- Stored functions of HolidayDac, QuickFunctionDac and ElleVik's DeviceDac (holidays, quick
-- functions, mobile devices and their access restrictions). Arguments are the callers' @Param
-- names lowercased; inside a body they are qualified by the function's name where a column has
-- the same name. Writers called through ExecuteQuery return the number of rows they changed,
-- and raise when they changed none.
SET client_min_messages = warning;

-- The count of rows a writer changed; none raises, so that SqlHelper.ExecuteQuery gives 0 and
-- its caller false (a function's result never reaches ExecuteQuery).
DROP FUNCTION IF EXISTS center_rowschanged(integer, text);
CREATE OR REPLACE FUNCTION center_rowschanged(rowcount integer, functionname text)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    IF rowcount = 0 THEN
        RAISE EXCEPTION '%: no row changed', functionname;
    END IF;
    RETURN rowcount;
END $$;

-- ---------------------------------------------------------------- holiday groups

DROP FUNCTION IF EXISTS center_getholidaygroups();
CREATE OR REPLACE FUNCTION center_getholidaygroups()
RETURNS TABLE (GroupNo integer, ModUserNo integer, ModDate timestamp, Title text)
LANGUAGE sql AS $$
    SELECT g.GroupNo, g.ModUserNo, g.ModDate, g.Title FROM Center_HolidayGroups g ORDER BY g.GroupNo;
$$;

DROP FUNCTION IF EXISTS center_insertholidaygroup(integer, timestamp, text);
CREATE OR REPLACE FUNCTION center_insertholidaygroup(moduserno integer, moddate timestamp, title text)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_HolidayGroups (ModUserNo, ModDate, Title)
    VALUES (center_insertholidaygroup.moduserno, center_insertholidaygroup.moddate, center_insertholidaygroup.title)
    RETURNING GroupNo;
$$;

DROP FUNCTION IF EXISTS center_updateholidaygroup_title(integer, integer, timestamp, text);
CREATE OR REPLACE FUNCTION center_updateholidaygroup_title(groupno integer, moduserno integer, moddate timestamp, title text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Center_HolidayGroups g
        SET ModUserNo = center_updateholidaygroup_title.moduserno,
            ModDate = center_updateholidaygroup_title.moddate,
            Title = center_updateholidaygroup_title.title
        WHERE g.GroupNo = center_updateholidaygroup_title.groupno
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_updateholidaygroup_title') FROM changed;
$$;

-- Deletes the group with its holidays and its user and department memberships.
DROP FUNCTION IF EXISTS center_deleteholidaygroup(integer);
CREATE OR REPLACE FUNCTION center_deleteholidaygroup(groupno integer)
RETURNS integer LANGUAGE sql AS $$
    DELETE FROM Center_Holidays h WHERE h.GroupNo = center_deleteholidaygroup.groupno;
    DELETE FROM Center_HolidayGroupOfUsers u WHERE u.GroupNo = center_deleteholidaygroup.groupno;
    DELETE FROM Center_HolidayGroupOfDepartments d WHERE d.GroupNo = center_deleteholidaygroup.groupno;
    WITH deleted AS (
        DELETE FROM Center_HolidayGroups g WHERE g.GroupNo = center_deleteholidaygroup.groupno RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_deleteholidaygroup') FROM deleted;
$$;

-- ---------------------------------------------------------------- members of a group

-- Two cursors: the group's users, then its departments, each with the default and English names.
DROP FUNCTION IF EXISTS center_getusersanddepartmentsofholidaygroup(integer);
CREATE OR REPLACE FUNCTION center_getusersanddepartmentsofholidaygroup(groupno integer)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE
    users refcursor := 'holiday_group_users';
    departments refcursor := 'holiday_group_departments';
BEGIN
    OPEN users FOR
        SELECT u.UserNo, u.Name_Default AS Name, u.Name_EN
        FROM Center_HolidayGroupOfUsers m
        JOIN Organization_Users u ON u.UserNo = m.UserNo
        WHERE m.GroupNo = center_getusersanddepartmentsofholidaygroup.groupno
        ORDER BY u.Name_Default, u.UserNo;
    RETURN NEXT users;
    OPEN departments FOR
        SELECT d.DepartNo, d.Name_Default AS Name, d.Name_EN
        FROM Center_HolidayGroupOfDepartments m
        JOIN Organization_Departments d ON d.DepartNo = m.DepartNo
        WHERE m.GroupNo = center_getusersanddepartmentsofholidaygroup.groupno
        ORDER BY d.SortNo, d.DepartNo;
    RETURN NEXT departments;
END $$;

-- A user or department belongs to one group at most: setting it moves the member.
DROP FUNCTION IF EXISTS center_updateholidaygroupofuser(integer, integer, timestamp, integer);
CREATE OR REPLACE FUNCTION center_updateholidaygroupofuser(userno integer, moduserno integer, moddate timestamp, groupno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH saved AS (
        INSERT INTO Center_HolidayGroupOfUsers AS m (UserNo, ModUserNo, ModDate, GroupNo)
        VALUES (center_updateholidaygroupofuser.userno, center_updateholidaygroupofuser.moduserno,
                center_updateholidaygroupofuser.moddate, center_updateholidaygroupofuser.groupno)
        ON CONFLICT ON CONSTRAINT center_holidaygroupofusers_pkey DO UPDATE
        SET ModUserNo = EXCLUDED.ModUserNo, ModDate = EXCLUDED.ModDate, GroupNo = EXCLUDED.GroupNo
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_updateholidaygroupofuser') FROM saved;
$$;

DROP FUNCTION IF EXISTS center_deleteholidaygroupofuser(integer);
CREATE OR REPLACE FUNCTION center_deleteholidaygroupofuser(userno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Center_HolidayGroupOfUsers m WHERE m.UserNo = center_deleteholidaygroupofuser.userno RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_deleteholidaygroupofuser') FROM deleted;
$$;

DROP FUNCTION IF EXISTS center_updateholidaygroupofdepartment(integer, integer, timestamp, integer);
CREATE OR REPLACE FUNCTION center_updateholidaygroupofdepartment(departno integer, moduserno integer, moddate timestamp, groupno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH saved AS (
        INSERT INTO Center_HolidayGroupOfDepartments AS m (DepartNo, ModUserNo, ModDate, GroupNo)
        VALUES (center_updateholidaygroupofdepartment.departno, center_updateholidaygroupofdepartment.moduserno,
                center_updateholidaygroupofdepartment.moddate, center_updateholidaygroupofdepartment.groupno)
        ON CONFLICT ON CONSTRAINT center_holidaygroupofdepartments_pkey DO UPDATE
        SET ModUserNo = EXCLUDED.ModUserNo, ModDate = EXCLUDED.ModDate, GroupNo = EXCLUDED.GroupNo
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_updateholidaygroupofdepartment') FROM saved;
$$;

DROP FUNCTION IF EXISTS center_deleteholidaygroupofdepartment(integer);
CREATE OR REPLACE FUNCTION center_deleteholidaygroupofdepartment(departno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Center_HolidayGroupOfDepartments m WHERE m.DepartNo = center_deleteholidaygroupofdepartment.departno RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_deleteholidaygroupofdepartment') FROM deleted;
$$;

-- The user's own group; else the group of the nearest department, going up the parents, of the
-- user's memberships (the default membership first); else 0.
DROP FUNCTION IF EXISTS center_getholidaygroupnobyuser(integer);
CREATE OR REPLACE FUNCTION center_getholidaygroupnobyuser(userno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH RECURSIVE chain AS (
        SELECT b.DepartNo, 0 AS Depth, NOT b.IsDefault AS NotDefault, b.BelongNo
        FROM Organization_BelongToDepartment b
        WHERE b.UserNo = center_getholidaygroupnobyuser.userno
        UNION ALL
        SELECT d.ParentNo, c.Depth + 1, c.NotDefault, c.BelongNo
        FROM chain c
        JOIN Organization_Departments d ON d.DepartNo = c.DepartNo
        WHERE d.ParentNo <> 0 AND c.Depth < 100)
    SELECT COALESCE(
        (SELECT m.GroupNo FROM Center_HolidayGroupOfUsers m WHERE m.UserNo = center_getholidaygroupnobyuser.userno),
        (SELECT m.GroupNo FROM chain c JOIN Center_HolidayGroupOfDepartments m ON m.DepartNo = c.DepartNo
         ORDER BY c.NotDefault, c.BelongNo, c.Depth LIMIT 1),
        0);
$$;

-- ---------------------------------------------------------------- holidays

-- Every holiday of the group, the weekend setting (type 0) included.
DROP FUNCTION IF EXISTS center_getallofholidays(integer);
CREATE OR REPLACE FUNCTION center_getallofholidays(groupno integer)
RETURNS TABLE (HolidayNo integer, ModUserNo integer, ModDate timestamp, GroupNo integer, HolidayType integer,
               HolidayDate text, Lunar text, Substitution text, Title text, Description text)
LANGUAGE sql AS $$
    SELECT h.HolidayNo, h.ModUserNo, h.ModDate, h.GroupNo, h.HolidayType,
           h.HolidayDate, h.Lunar, h.Substitution, h.Title, h.Description
    FROM Center_Holidays h
    WHERE h.GroupNo = center_getallofholidays.groupno
    ORDER BY h.HolidayType, h.HolidayDate, h.HolidayNo;
$$;

-- The group's holidays without the weekend setting.
DROP FUNCTION IF EXISTS center_getholidays(integer);
CREATE OR REPLACE FUNCTION center_getholidays(groupno integer)
RETURNS TABLE (HolidayNo integer, ModUserNo integer, ModDate timestamp, GroupNo integer, HolidayType integer,
               HolidayDate text, Lunar text, Substitution text, Title text, Description text)
LANGUAGE sql AS $$
    SELECT h.HolidayNo, h.ModUserNo, h.ModDate, h.GroupNo, h.HolidayType,
           h.HolidayDate, h.Lunar, h.Substitution, h.Title, h.Description
    FROM Center_Holidays h
    WHERE h.GroupNo = center_getholidays.groupno AND h.HolidayType <> 0
    ORDER BY h.HolidayDate, h.HolidayNo;
$$;

DROP FUNCTION IF EXISTS center_getholidayforsaturdayandsunday(integer);
CREATE OR REPLACE FUNCTION center_getholidayforsaturdayandsunday(groupno integer)
RETURNS TABLE (HolidayNo integer, ModUserNo integer, ModDate timestamp, GroupNo integer, HolidayType integer,
               HolidayDate text, Lunar text, Substitution text, Title text, Description text)
LANGUAGE sql AS $$
    SELECT h.HolidayNo, h.ModUserNo, h.ModDate, h.GroupNo, h.HolidayType,
           h.HolidayDate, h.Lunar, h.Substitution, h.Title, h.Description
    FROM Center_Holidays h
    WHERE h.GroupNo = center_getholidayforsaturdayandsunday.groupno AND h.HolidayType = 0
    ORDER BY h.HolidayNo
    LIMIT 1;
$$;

-- Sets the group's weekend setting, adding its row the first time.
DROP FUNCTION IF EXISTS center_updateholidayforsaturdayandsunday(integer, integer, timestamp, text);
CREATE OR REPLACE FUNCTION center_updateholidayforsaturdayandsunday(groupno integer, moduserno integer, moddate timestamp, holidaydate text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Center_Holidays h
        SET ModUserNo = center_updateholidayforsaturdayandsunday.moduserno,
            ModDate = center_updateholidayforsaturdayandsunday.moddate,
            HolidayDate = center_updateholidayforsaturdayandsunday.holidaydate
        WHERE h.GroupNo = center_updateholidayforsaturdayandsunday.groupno AND h.HolidayType = 0
        RETURNING 1),
    added AS (
        INSERT INTO Center_Holidays (ModUserNo, ModDate, GroupNo, HolidayType, HolidayDate)
        SELECT center_updateholidayforsaturdayandsunday.moduserno, center_updateholidayforsaturdayandsunday.moddate,
               center_updateholidayforsaturdayandsunday.groupno, 0, center_updateholidayforsaturdayandsunday.holidaydate
        WHERE NOT EXISTS (SELECT 1 FROM changed)
        RETURNING 1)
    SELECT center_rowschanged(((SELECT count(*) FROM changed) + (SELECT count(*) FROM added))::integer, 'center_updateholidayforsaturdayandsunday');
$$;

DROP FUNCTION IF EXISTS center_insertholiday(integer, timestamp, integer, integer, text, text, text, text, text);
CREATE OR REPLACE FUNCTION center_insertholiday(moduserno integer, moddate timestamp, groupno integer, holidaytype integer,
                                                holidaydate text, lunar text, substitution text, title text, description text)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_Holidays (ModUserNo, ModDate, GroupNo, HolidayType, HolidayDate, Lunar, Substitution, Title, Description)
    VALUES (center_insertholiday.moduserno, center_insertholiday.moddate, center_insertholiday.groupno,
            center_insertholiday.holidaytype, center_insertholiday.holidaydate, center_insertholiday.lunar,
            center_insertholiday.substitution, center_insertholiday.title, center_insertholiday.description)
    RETURNING HolidayNo;
$$;

DROP FUNCTION IF EXISTS center_updateholiday(integer, integer, timestamp, integer, text, text, text, text, text);
CREATE OR REPLACE FUNCTION center_updateholiday(holidayno integer, moduserno integer, moddate timestamp, holidaytype integer,
                                                holidaydate text, lunar text, substitution text, title text, description text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Center_Holidays h
        SET ModUserNo = center_updateholiday.moduserno, ModDate = center_updateholiday.moddate,
            HolidayType = center_updateholiday.holidaytype, HolidayDate = center_updateholiday.holidaydate,
            Lunar = center_updateholiday.lunar, Substitution = center_updateholiday.substitution,
            Title = center_updateholiday.title, Description = center_updateholiday.description
        WHERE h.HolidayNo = center_updateholiday.holidayno
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_updateholiday') FROM changed;
$$;

DROP FUNCTION IF EXISTS center_deleteholiday(integer);
CREATE OR REPLACE FUNCTION center_deleteholiday(holidayno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Center_Holidays h WHERE h.HolidayNo = center_deleteholiday.holidayno RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_deleteholiday') FROM deleted;
$$;

-- ---------------------------------------------------------------- quick functions

DROP FUNCTION IF EXISTS center_getquickfunctions(integer);
CREATE OR REPLACE FUNCTION center_getquickfunctions(userno integer)
RETURNS TABLE (FunctionNo integer, UserNo integer, ApplicationNo integer, FunctionId text, IconUrl text, Name text,
               Description text, Url text, IsPopup boolean, PopupWidth integer, PopupHeight integer)
LANGUAGE sql AS $$
    SELECT f.FunctionNo, f.UserNo, f.ApplicationNo, f.FunctionId, f.IconUrl, f.Name,
           f.Description, f.Url, f.IsPopup, f.PopupWidth, f.PopupHeight
    FROM Center_QuickFunctions f
    WHERE f.UserNo = center_getquickfunctions.userno
    ORDER BY f.FunctionNo;
$$;

DROP FUNCTION IF EXISTS center_insertquickfunction(integer, integer, text, text, text, text, text, boolean, integer, integer);
CREATE OR REPLACE FUNCTION center_insertquickfunction(userno integer, applicationno integer, functionid text, iconurl text, name text,
                                                      description text, url text, ispopup boolean, popupwidth integer, popupheight integer)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_QuickFunctions (UserNo, ApplicationNo, FunctionId, IconUrl, Name, Description, Url, IsPopup, PopupWidth, PopupHeight)
    VALUES (center_insertquickfunction.userno, center_insertquickfunction.applicationno, center_insertquickfunction.functionid,
            center_insertquickfunction.iconurl, center_insertquickfunction.name, center_insertquickfunction.description,
            center_insertquickfunction.url, center_insertquickfunction.ispopup, center_insertquickfunction.popupwidth,
            center_insertquickfunction.popupheight)
    RETURNING FunctionNo;
$$;

DROP FUNCTION IF EXISTS center_deletequickfunctions(integer);
CREATE OR REPLACE FUNCTION center_deletequickfunctions(userno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Center_QuickFunctions f WHERE f.UserNo = center_deletequickfunctions.userno RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_deletequickfunctions') FROM deleted;
$$;

-- ---------------------------------------------------------------- mobile devices

DROP FUNCTION IF EXISTS center_getmobiledevice(text);
CREATE OR REPLACE FUNCTION center_getmobiledevice(serialnumber text)
RETURNS TABLE (DeviceNo bigint, SerialNumber text, OSVersion text, Allow boolean)
LANGUAGE sql AS $$
    SELECT d.DeviceNo, d.SerialNumber, d.OSVersion, d.Allow
    FROM Center_MobileDevices d
    WHERE d.SerialNumber = center_getmobiledevice.serialnumber;
$$;

-- Registers a device under a new serial number and returns its row.
DROP FUNCTION IF EXISTS center_insertmobiledevice(text, boolean);
CREATE OR REPLACE FUNCTION center_insertmobiledevice(osversion text, allow boolean)
RETURNS TABLE (DeviceNo bigint, SerialNumber text, OSVersion text, Allow boolean)
LANGUAGE sql AS $$
    INSERT INTO Center_MobileDevices AS d (SerialNumber, OSVersion, Allow)
    VALUES (gen_random_uuid()::text, center_insertmobiledevice.osversion, center_insertmobiledevice.allow)
    RETURNING d.DeviceNo, d.SerialNumber, d.OSVersion, d.Allow;
$$;

-- Registers a device under the caller's serial number and returns its number.
DROP FUNCTION IF EXISTS center_insertmobiledevice_all(text, text, boolean);
CREATE OR REPLACE FUNCTION center_insertmobiledevice_all(serialnumber text, osversion text, allow boolean)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_MobileDevices (SerialNumber, OSVersion, Allow)
    VALUES (center_insertmobiledevice_all.serialnumber, center_insertmobiledevice_all.osversion, center_insertmobiledevice_all.allow)
    RETURNING DeviceNo;
$$;

DROP FUNCTION IF EXISTS center_updatemobiledevice(bigint, boolean);
CREATE OR REPLACE FUNCTION center_updatemobiledevice(deviceno bigint, allow boolean)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Center_MobileDevices d SET Allow = center_updatemobiledevice.allow
        WHERE d.DeviceNo = center_updatemobiledevice.deviceno
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_updatemobiledevice') FROM changed;
$$;

-- ---------------------------------------------------------------- mobile access restrictions

DROP FUNCTION IF EXISTS center_getmobiledevicesaccessrestrictions_modulename(text, text);
CREATE OR REPLACE FUNCTION center_getmobiledevicesaccessrestrictions_modulename(uuid text, modulename text)
RETURNS TABLE (DeviceNo bigint, UserNo integer, MobileType text, OSVersion text, ModuleName text, DeviceId text,
               DeviceName text, UUID text, Enabled boolean, RegDate timestamp)
LANGUAGE sql AS $$
    SELECT a.DeviceNo, a.UserNo, a.MobileType, a.OSVersion, a.ModuleName, a.DeviceId,
           a.DeviceName, a.UUID, a.Enabled, a.RegDate
    FROM Center_MobileDevicesAccessrestrictions a
    WHERE a.UUID = center_getmobiledevicesaccessrestrictions_modulename.uuid
      AND a.ModuleName = center_getmobiledevicesaccessrestrictions_modulename.modulename
    ORDER BY a.DeviceNo;
$$;

DROP FUNCTION IF EXISTS center_getmobiledevicesaccessrestrictions_userno(integer);
CREATE OR REPLACE FUNCTION center_getmobiledevicesaccessrestrictions_userno(userno integer)
RETURNS TABLE (DeviceNo bigint, UserNo integer, MobileType text, OSVersion text, ModuleName text, DeviceId text,
               DeviceName text, UUID text, Enabled boolean, RegDate timestamp)
LANGUAGE sql AS $$
    SELECT a.DeviceNo, a.UserNo, a.MobileType, a.OSVersion, a.ModuleName, a.DeviceId,
           a.DeviceName, a.UUID, a.Enabled, a.RegDate
    FROM Center_MobileDevicesAccessrestrictions a
    WHERE a.UserNo = center_getmobiledevicesaccessrestrictions_userno.userno
    ORDER BY a.DeviceNo;
$$;

DROP FUNCTION IF EXISTS center_delmobiledevicesaccessrestrictions(bigint);
CREATE OR REPLACE FUNCTION center_delmobiledevicesaccessrestrictions(deviceno bigint)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Center_MobileDevicesAccessrestrictions a
        WHERE a.DeviceNo = center_delmobiledevicesaccessrestrictions.deviceno RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_delmobiledevicesaccessrestrictions') FROM deleted;
$$;

DROP FUNCTION IF EXISTS center_updatemobiledevicesaccessrestrictions(bigint, boolean);
CREATE OR REPLACE FUNCTION center_updatemobiledevicesaccessrestrictions(deviceno bigint, enabled boolean)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Center_MobileDevicesAccessrestrictions a SET Enabled = center_updatemobiledevicesaccessrestrictions.enabled
        WHERE a.DeviceNo = center_updatemobiledevicesaccessrestrictions.deviceno
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_updatemobiledevicesaccessrestrictions') FROM changed;
$$;

DROP FUNCTION IF EXISTS center_insertmobiledevicesaccessrestrictions(integer, text, text, text, text, text, text);
CREATE OR REPLACE FUNCTION center_insertmobiledevicesaccessrestrictions(userno integer, mobiletype text, osversion text,
                                                                        modulename text, deviceid text, devicename text, uuid text)
RETURNS integer LANGUAGE sql AS $$
    WITH added AS (
        INSERT INTO Center_MobileDevicesAccessrestrictions (UserNo, MobileType, OSVersion, ModuleName, DeviceId, DeviceName, UUID)
        VALUES (center_insertmobiledevicesaccessrestrictions.userno, center_insertmobiledevicesaccessrestrictions.mobiletype,
                center_insertmobiledevicesaccessrestrictions.osversion, center_insertmobiledevicesaccessrestrictions.modulename,
                center_insertmobiledevicesaccessrestrictions.deviceid, center_insertmobiledevicesaccessrestrictions.devicename,
                center_insertmobiledevicesaccessrestrictions.uuid)
        RETURNING 1)
    SELECT center_rowschanged(count(*)::integer, 'center_insertmobiledevicesaccessrestrictions') FROM added;
$$;
