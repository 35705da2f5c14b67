-- Stored functions of the Main DACs (dashboards, widgets, settings, push devices), QuickLinkDac
-- and StatisticsDac. Arguments are the callers' @Param names lowercased; inside a body they are
-- qualified by the function's name where a column has the same name. Writers called through
-- ExecuteQuery return the number of rows they changed, and raise when they changed none.
SET client_min_messages = warning;

-- The count of rows a writer changed; none raises, so that SqlHelper.ExecuteQuery gives 0 and
-- its caller false (a function's result never reaches ExecuteQuery).
DROP FUNCTION IF EXISTS main_rowschanged(integer, text);
CREATE OR REPLACE FUNCTION main_rowschanged(rowcount integer, functionname text)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    IF rowcount = 0 THEN
        RAISE EXCEPTION '%: no row changed', functionname;
    END IF;
    RETURN rowcount;
END $$;

-- ---------------------------------------------------------------- dashboards

-- The user's dashboards in the order of the user's setting; boards it doesn't name come last.
DROP FUNCTION IF EXISTS main_getdashboards(integer);
CREATE OR REPLACE FUNCTION main_getdashboards(userno integer)
RETURNS TABLE (BoardNo integer, ModUserNo integer, ModDate timestamp, Name text)
LANGUAGE sql AS $$
    SELECT b.BoardNo, b.ModUserNo, b.ModDate, b.Name
    FROM Main_DashBoards b
    LEFT JOIN Main_UserSettings s ON s.UserNo = b.ModUserNo
    WHERE b.ModUserNo = main_getdashboards.userno
    ORDER BY (SELECT o.Position FROM json_array_elements_text(s.DashBoardDisplayOrder::json) WITH ORDINALITY AS o(BoardNo, Position)
              WHERE o.BoardNo = b.BoardNo::text LIMIT 1) NULLS LAST,
             b.BoardNo;
$$;

DROP FUNCTION IF EXISTS main_getdashboard(integer);
CREATE OR REPLACE FUNCTION main_getdashboard(boardno integer)
RETURNS TABLE (BoardNo integer, ModUserNo integer, ModDate timestamp, Name text)
LANGUAGE sql AS $$
    SELECT b.BoardNo, b.ModUserNo, b.ModDate, b.Name FROM Main_DashBoards b WHERE b.BoardNo = main_getdashboard.boardno;
$$;

DROP FUNCTION IF EXISTS main_insertdashboard(integer, timestamp, text);
CREATE OR REPLACE FUNCTION main_insertdashboard(moduserno integer, moddate timestamp, name text)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Main_DashBoards (ModUserNo, ModDate, Name)
    VALUES (main_insertdashboard.moduserno, main_insertdashboard.moddate, main_insertdashboard.name)
    RETURNING BoardNo;
$$;

DROP FUNCTION IF EXISTS main_updatedashboard(integer, integer, timestamp, text);
CREATE OR REPLACE FUNCTION main_updatedashboard(boardno integer, moduserno integer, moddate timestamp, name text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_DashBoards b
        SET ModUserNo = main_updatedashboard.moduserno, ModDate = main_updatedashboard.moddate, Name = main_updatedashboard.name
        WHERE b.BoardNo = main_updatedashboard.boardno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updatedashboard') FROM changed;
$$;

-- Deletes the board with the widgets placed on it.
DROP FUNCTION IF EXISTS main_deletedashboard(integer);
CREATE OR REPLACE FUNCTION main_deletedashboard(boardno integer)
RETURNS integer LANGUAGE sql AS $$
    DELETE FROM Main_WidgetPlacements p WHERE p.BoardNo = main_deletedashboard.boardno;
    DELETE FROM Main_UserWidgetPlacements p WHERE p.BoardNo = main_deletedashboard.boardno;
    WITH deleted AS (
        DELETE FROM Main_DashBoards b WHERE b.BoardNo = main_deletedashboard.boardno RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_deletedashboard') FROM deleted;
$$;

-- ---------------------------------------------------------------- settings

DROP FUNCTION IF EXISTS main_getdefaultusersetting(text);
CREATE OR REPLACE FUNCTION main_getdefaultusersetting(settingname text)
RETURNS TABLE (SettingName text, SettingValue text)
LANGUAGE sql AS $$
    SELECT d.SettingName, d.SettingValue FROM Main_DefaultUserSettings d WHERE d.SettingName = main_getdefaultusersetting.settingname;
$$;

-- Adds a default; a name that exists already is left as it is.
DROP FUNCTION IF EXISTS main_insertdefaultusersetting(text, text);
CREATE OR REPLACE FUNCTION main_insertdefaultusersetting(settingname text, settingvalue text)
RETURNS integer LANGUAGE sql AS $$
    WITH added AS (
        INSERT INTO Main_DefaultUserSettings (SettingName, SettingValue)
        VALUES (main_insertdefaultusersetting.settingname, main_insertdefaultusersetting.settingvalue)
        ON CONFLICT DO NOTHING
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_insertdefaultusersetting') FROM added;
$$;

DROP FUNCTION IF EXISTS main_updatedefaultusersetting(text, text);
CREATE OR REPLACE FUNCTION main_updatedefaultusersetting(settingname text, settingvalue text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_DefaultUserSettings d SET SettingValue = main_updatedefaultusersetting.settingvalue
        WHERE d.SettingName = main_updatedefaultusersetting.settingname
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updatedefaultusersetting') FROM changed;
$$;

DROP FUNCTION IF EXISTS main_getusersetting(integer);
CREATE OR REPLACE FUNCTION main_getusersetting(userno integer)
RETURNS TABLE (UserNo integer, UseCustomDashBoard boolean, DashBoardDisplayOrder text, IsDashBoardChangeNotification boolean, FirstProjectCode text)
LANGUAGE sql AS $$
    SELECT s.UserNo, s.UseCustomDashBoard, s.DashBoardDisplayOrder, s.IsDashBoardChangeNotification, s.FirstProjectCode
    FROM Main_UserSettings s WHERE s.UserNo = main_getusersetting.userno;
$$;

-- Adds the user's settings row; a user who has one already keeps it.
DROP FUNCTION IF EXISTS main_insertusersetting(integer, boolean, text, boolean, text);
CREATE OR REPLACE FUNCTION main_insertusersetting(userno integer, usecustomdashboard boolean, "order" text,
                                                  isdashboardchangenotification boolean, firstprojectcode text)
RETURNS integer LANGUAGE sql AS $$
    WITH added AS (
        INSERT INTO Main_UserSettings (UserNo, UseCustomDashBoard, DashBoardDisplayOrder, IsDashBoardChangeNotification, FirstProjectCode)
        VALUES (main_insertusersetting.userno, main_insertusersetting.usecustomdashboard, COALESCE(main_insertusersetting."order", '[]'),
                main_insertusersetting.isdashboardchangenotification, COALESCE(main_insertusersetting.firstprojectcode, ''))
        ON CONFLICT DO NOTHING
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_insertusersetting') FROM added;
$$;

DROP FUNCTION IF EXISTS main_updateusersetting_dashboarddisplayorder(integer, text);
CREATE OR REPLACE FUNCTION main_updateusersetting_dashboarddisplayorder(userno integer, "order" text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_UserSettings s SET DashBoardDisplayOrder = main_updateusersetting_dashboarddisplayorder."order"
        WHERE s.UserNo = main_updateusersetting_dashboarddisplayorder.userno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updateusersetting_dashboarddisplayorder') FROM changed;
$$;

DROP FUNCTION IF EXISTS main_updateusersetting_isdashboardchangenotification(integer, boolean);
CREATE OR REPLACE FUNCTION main_updateusersetting_isdashboardchangenotification(userno integer, isdashboardchangenotification boolean)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_UserSettings s SET IsDashBoardChangeNotification = main_updateusersetting_isdashboardchangenotification.isdashboardchangenotification
        WHERE s.UserNo = main_updateusersetting_isdashboardchangenotification.userno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updateusersetting_isdashboardchangenotification') FROM changed;
$$;

DROP FUNCTION IF EXISTS main_updateusersettings_firstprojectcode(integer, text);
CREATE OR REPLACE FUNCTION main_updateusersettings_firstprojectcode(userno integer, firstprojectcode text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_UserSettings s SET FirstProjectCode = main_updateusersettings_firstprojectcode.firstprojectcode
        WHERE s.UserNo = main_updateusersettings_firstprojectcode.userno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updateusersettings_firstprojectcode') FROM changed;
$$;

-- ---------------------------------------------------------------- widget catalogue

DROP FUNCTION IF EXISTS main_getwidgetcategories(boolean);
CREATE OR REPLACE FUNCTION main_getwidgetcategories(alsodisabled boolean)
RETURNS TABLE (CategoryNo integer, ModUserNo integer, ModDate timestamp, ParentNo integer, Name text, Enabled boolean)
LANGUAGE sql AS $$
    SELECT c.CategoryNo, c.ModUserNo, c.ModDate, c.ParentNo, c.Name, c.Enabled
    FROM Main_WidgetCategories c
    WHERE main_getwidgetcategories.alsodisabled OR c.Enabled
    ORDER BY c.CategoryNo;
$$;

DROP FUNCTION IF EXISTS main_getwidgets(integer);
CREATE OR REPLACE FUNCTION main_getwidgets(categoryno integer)
RETURNS TABLE (WidgetNo integer, ModUserNo integer, ModDate timestamp, Name text, CategoryNo integer, Width integer,
               Height integer, ControlUrl text, IsCompany boolean, Enabled boolean)
LANGUAGE sql AS $$
    SELECT w.WidgetNo, w.ModUserNo, w.ModDate, w.Name, w.CategoryNo, w.Width, w.Height, w.ControlUrl, w.IsCompany, w.Enabled
    FROM Main_Widgets w WHERE w.CategoryNo = main_getwidgets.categoryno ORDER BY w.WidgetNo;
$$;

DROP FUNCTION IF EXISTS main_getwidget(integer);
CREATE OR REPLACE FUNCTION main_getwidget(widgetno integer)
RETURNS TABLE (WidgetNo integer, ModUserNo integer, ModDate timestamp, Name text, CategoryNo integer, Width integer,
               Height integer, ControlUrl text, IsCompany boolean, Enabled boolean)
LANGUAGE sql AS $$
    SELECT w.WidgetNo, w.ModUserNo, w.ModDate, w.Name, w.CategoryNo, w.Width, w.Height, w.ControlUrl, w.IsCompany, w.Enabled
    FROM Main_Widgets w WHERE w.WidgetNo = main_getwidget.widgetno;
$$;

-- ---------------------------------------------------------------- widget placements

DROP FUNCTION IF EXISTS main_getwidgetplacements(integer);
CREATE OR REPLACE FUNCTION main_getwidgetplacements(boardno integer)
RETURNS TABLE (PlaceNo integer, ModUserNo integer, ModDate timestamp, WidgetNo integer, BoardNo integer, IsFixed boolean,
               "Left" integer, "Top" integer, Width integer, Height integer, ZIndex integer, WidgetName text, ControlUrl text)
LANGUAGE sql AS $$
    SELECT p.PlaceNo, p.ModUserNo, p.ModDate, p.WidgetNo, p.BoardNo, p.IsFixed,
           p."Left", p."Top", p.Width, p.Height, p.ZIndex, COALESCE(w.Name, ''), COALESCE(w.ControlUrl, '')
    FROM Main_WidgetPlacements p
    LEFT JOIN Main_Widgets w ON w.WidgetNo = p.WidgetNo
    WHERE p.BoardNo = main_getwidgetplacements.boardno
    ORDER BY p.ZIndex, p.PlaceNo;
$$;

DROP FUNCTION IF EXISTS main_insertwidgetplacement(integer, timestamp, integer, integer, boolean, integer, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION main_insertwidgetplacement(moduserno integer, moddate timestamp, widgetno integer, boardno integer, isfixed boolean,
                                                      "left" integer, "top" integer, width integer, height integer, zindex integer)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Main_WidgetPlacements (ModUserNo, ModDate, WidgetNo, BoardNo, IsFixed, "Left", "Top", Width, Height, ZIndex)
    VALUES (main_insertwidgetplacement.moduserno, main_insertwidgetplacement.moddate, main_insertwidgetplacement.widgetno,
            main_insertwidgetplacement.boardno, main_insertwidgetplacement.isfixed, main_insertwidgetplacement."left",
            main_insertwidgetplacement."top", main_insertwidgetplacement.width, main_insertwidgetplacement.height,
            main_insertwidgetplacement.zindex)
    RETURNING PlaceNo;
$$;

DROP FUNCTION IF EXISTS main_updatewidgetplacement(integer, integer, timestamp, integer, integer, boolean, integer, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION main_updatewidgetplacement(placeno integer, moduserno integer, moddate timestamp, widgetno integer, boardno integer,
                                                      isfixed boolean, "left" integer, "top" integer, width integer, height integer, zindex integer)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_WidgetPlacements p
        SET ModUserNo = main_updatewidgetplacement.moduserno, ModDate = main_updatewidgetplacement.moddate,
            WidgetNo = main_updatewidgetplacement.widgetno, BoardNo = main_updatewidgetplacement.boardno,
            IsFixed = main_updatewidgetplacement.isfixed, "Left" = main_updatewidgetplacement."left",
            "Top" = main_updatewidgetplacement."top", Width = main_updatewidgetplacement.width,
            Height = main_updatewidgetplacement.height, ZIndex = main_updatewidgetplacement.zindex
        WHERE p.PlaceNo = main_updatewidgetplacement.placeno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updatewidgetplacement') FROM changed;
$$;

DROP FUNCTION IF EXISTS main_deletewidgetplacement(integer);
CREATE OR REPLACE FUNCTION main_deletewidgetplacement(placeno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Main_WidgetPlacements p WHERE p.PlaceNo = main_deletewidgetplacement.placeno RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_deletewidgetplacement') FROM deleted;
$$;

-- ---------------------------------------------------------------- initial widget placements

DROP FUNCTION IF EXISTS main_getinitialwidgetplacements();
CREATE OR REPLACE FUNCTION main_getinitialwidgetplacements()
RETURNS TABLE (PlaceNo integer, ModUserNo integer, ModDate timestamp, WidgetNo integer, IsFixed boolean,
               "Left" integer, "Top" integer, Width integer, Height integer, WidgetName text, ControlUrl text)
LANGUAGE sql AS $$
    SELECT p.PlaceNo, p.ModUserNo, p.ModDate, p.WidgetNo, p.IsFixed,
           p."Left", p."Top", p.Width, p.Height, COALESCE(w.Name, ''), COALESCE(w.ControlUrl, '')
    FROM Main_InitialWidgetPlacements p
    LEFT JOIN Main_Widgets w ON w.WidgetNo = p.WidgetNo
    ORDER BY p.PlaceNo;
$$;

DROP FUNCTION IF EXISTS main_insertinitialwidgetplacement(integer, timestamp, integer, boolean, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION main_insertinitialwidgetplacement(moduserno integer, moddate timestamp, widgetno integer, isfixed boolean,
                                                             "left" integer, "top" integer, width integer, height integer)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Main_InitialWidgetPlacements (ModUserNo, ModDate, WidgetNo, IsFixed, "Left", "Top", Width, Height)
    VALUES (main_insertinitialwidgetplacement.moduserno, main_insertinitialwidgetplacement.moddate,
            main_insertinitialwidgetplacement.widgetno, main_insertinitialwidgetplacement.isfixed,
            main_insertinitialwidgetplacement."left", main_insertinitialwidgetplacement."top",
            main_insertinitialwidgetplacement.width, main_insertinitialwidgetplacement.height)
    RETURNING PlaceNo;
$$;

DROP FUNCTION IF EXISTS main_updateinitialwidgetplacement(integer, integer, timestamp, integer, boolean, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION main_updateinitialwidgetplacement(placeno integer, moduserno integer, moddate timestamp, widgetno integer,
                                                             isfixed boolean, "left" integer, "top" integer, width integer, height integer)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_InitialWidgetPlacements p
        SET ModUserNo = main_updateinitialwidgetplacement.moduserno, ModDate = main_updateinitialwidgetplacement.moddate,
            WidgetNo = main_updateinitialwidgetplacement.widgetno, IsFixed = main_updateinitialwidgetplacement.isfixed,
            "Left" = main_updateinitialwidgetplacement."left", "Top" = main_updateinitialwidgetplacement."top",
            Width = main_updateinitialwidgetplacement.width, Height = main_updateinitialwidgetplacement.height
        WHERE p.PlaceNo = main_updateinitialwidgetplacement.placeno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updateinitialwidgetplacement') FROM changed;
$$;

DROP FUNCTION IF EXISTS main_deleteinitialwidgetplacement(integer);
CREATE OR REPLACE FUNCTION main_deleteinitialwidgetplacement(placeno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Main_InitialWidgetPlacements p WHERE p.PlaceNo = main_deleteinitialwidgetplacement.placeno RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_deleteinitialwidgetplacement') FROM deleted;
$$;

-- Replaces the board's catalogue widgets by copies of the initial placements (stacked in their
-- order; the user's own widgets stay) and returns how many were removed and placed.
DROP FUNCTION IF EXISTS main_initialwidgetplacements_defaultsetting(integer);
CREATE OR REPLACE FUNCTION main_initialwidgetplacements_defaultsetting(boardno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Main_WidgetPlacements p WHERE p.BoardNo = main_initialwidgetplacements_defaultsetting.boardno
        RETURNING 1),
    added AS (
        INSERT INTO Main_WidgetPlacements (ModUserNo, ModDate, WidgetNo, BoardNo, IsFixed, "Left", "Top", Width, Height, ZIndex)
        SELECT b.ModUserNo, now(), i.WidgetNo, b.BoardNo, i.IsFixed, i."Left", i."Top", i.Width, i.Height,
               row_number() OVER (ORDER BY i.PlaceNo)::integer
        FROM Main_InitialWidgetPlacements i
        CROSS JOIN Main_DashBoards b
        WHERE b.BoardNo = main_initialwidgetplacements_defaultsetting.boardno
        RETURNING 1)
    SELECT main_rowschanged(((SELECT count(*) FROM deleted) + (SELECT count(*) FROM added))::integer,
                            'main_initialwidgetplacements_defaultsetting');
$$;

-- ---------------------------------------------------------------- user widgets

DROP FUNCTION IF EXISTS main_getuserwidgetplacements(integer);
CREATE OR REPLACE FUNCTION main_getuserwidgetplacements(boardno integer)
RETURNS TABLE (PlaceNo integer, ModUserNo integer, ModDate timestamp, BoardNo integer, TypeNo integer, WidgetData text,
               "Left" integer, "Top" integer, Width integer, Height integer, ZIndex integer)
LANGUAGE sql AS $$
    SELECT p.PlaceNo, p.ModUserNo, p.ModDate, p.BoardNo, p.TypeNo, p.WidgetData, p."Left", p."Top", p.Width, p.Height, p.ZIndex
    FROM Main_UserWidgetPlacements p WHERE p.BoardNo = main_getuserwidgetplacements.boardno ORDER BY p.ZIndex, p.PlaceNo;
$$;

DROP FUNCTION IF EXISTS main_getuserwidgetplacement(integer);
CREATE OR REPLACE FUNCTION main_getuserwidgetplacement(placeno integer)
RETURNS TABLE (PlaceNo integer, ModUserNo integer, ModDate timestamp, BoardNo integer, TypeNo integer, WidgetData text,
               "Left" integer, "Top" integer, Width integer, Height integer, ZIndex integer)
LANGUAGE sql AS $$
    SELECT p.PlaceNo, p.ModUserNo, p.ModDate, p.BoardNo, p.TypeNo, p.WidgetData, p."Left", p."Top", p.Width, p.Height, p.ZIndex
    FROM Main_UserWidgetPlacements p WHERE p.PlaceNo = main_getuserwidgetplacement.placeno;
$$;

DROP FUNCTION IF EXISTS main_insertuserwidgetplacement(integer, timestamp, integer, integer, text, integer, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION main_insertuserwidgetplacement(moduserno integer, moddate timestamp, boardno integer, typeno integer, widgetdata text,
                                                          "left" integer, "top" integer, width integer, height integer, zindex integer)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Main_UserWidgetPlacements (ModUserNo, ModDate, BoardNo, TypeNo, WidgetData, "Left", "Top", Width, Height, ZIndex)
    VALUES (main_insertuserwidgetplacement.moduserno, main_insertuserwidgetplacement.moddate, main_insertuserwidgetplacement.boardno,
            main_insertuserwidgetplacement.typeno, main_insertuserwidgetplacement.widgetdata, main_insertuserwidgetplacement."left",
            main_insertuserwidgetplacement."top", main_insertuserwidgetplacement.width, main_insertuserwidgetplacement.height,
            main_insertuserwidgetplacement.zindex)
    RETURNING PlaceNo;
$$;

DROP FUNCTION IF EXISTS main_updateuserwidgetplacement_position(integer, integer, timestamp, integer, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION main_updateuserwidgetplacement_position(placeno integer, moduserno integer, moddate timestamp,
                                                                   "left" integer, "top" integer, width integer, height integer, zindex integer)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Main_UserWidgetPlacements p
        SET ModUserNo = main_updateuserwidgetplacement_position.moduserno, ModDate = main_updateuserwidgetplacement_position.moddate,
            "Left" = main_updateuserwidgetplacement_position."left", "Top" = main_updateuserwidgetplacement_position."top",
            Width = main_updateuserwidgetplacement_position.width, Height = main_updateuserwidgetplacement_position.height,
            ZIndex = main_updateuserwidgetplacement_position.zindex
        WHERE p.PlaceNo = main_updateuserwidgetplacement_position.placeno
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_updateuserwidgetplacement_position') FROM changed;
$$;

DROP FUNCTION IF EXISTS main_deleteuserwidgetplacement(integer);
CREATE OR REPLACE FUNCTION main_deleteuserwidgetplacement(placeno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Main_UserWidgetPlacements p WHERE p.PlaceNo = main_deleteuserwidgetplacement.placeno RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_deleteuserwidgetplacement') FROM deleted;
$$;

-- ---------------------------------------------------------------- push devices

-- Registers a push token for the user and returns its number; the token leaves any user it was
-- registered to before.
DROP FUNCTION IF EXISTS main_insertandroiddevice(integer, timestamp, text, text, text, integer);
CREATE OR REPLACE FUNCTION main_insertandroiddevice(userno integer, regdate timestamp, deviceid text, osversion text,
                                                    notificationoptions text, timezoneoffset integer)
RETURNS bigint LANGUAGE sql AS $$
    DELETE FROM Main_AndroidDevices d WHERE d.DeviceID = main_insertandroiddevice.deviceid;
    INSERT INTO Main_AndroidDevices (UserNo, RegDate, DeviceID, OSVersion, NotificationOptions, TimezoneOffset)
    VALUES (main_insertandroiddevice.userno, main_insertandroiddevice.regdate, main_insertandroiddevice.deviceid,
            main_insertandroiddevice.osversion, COALESCE(main_insertandroiddevice.notificationoptions, ''),
            main_insertandroiddevice.timezoneoffset)
    RETURNING DeviceNo;
$$;

DROP FUNCTION IF EXISTS main_deleteandroiddevice(integer);
CREATE OR REPLACE FUNCTION main_deleteandroiddevice(userno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Main_AndroidDevices d WHERE d.UserNo = main_deleteandroiddevice.userno RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_deleteandroiddevice') FROM deleted;
$$;

DROP FUNCTION IF EXISTS main_insertiosdevice(integer, timestamp, text, text, text, integer);
CREATE OR REPLACE FUNCTION main_insertiosdevice(userno integer, regdate timestamp, deviceid text, osversion text,
                                                notificationoptions text, timezoneoffset integer)
RETURNS bigint LANGUAGE sql AS $$
    DELETE FROM Main_IOSDevices d WHERE d.DeviceID = main_insertiosdevice.deviceid;
    INSERT INTO Main_IOSDevices (UserNo, RegDate, DeviceID, OSVersion, NotificationOptions, TimezoneOffset)
    VALUES (main_insertiosdevice.userno, main_insertiosdevice.regdate, main_insertiosdevice.deviceid,
            main_insertiosdevice.osversion, COALESCE(main_insertiosdevice.notificationoptions, ''),
            main_insertiosdevice.timezoneoffset)
    RETURNING DeviceNo;
$$;

DROP FUNCTION IF EXISTS main_deleteiosdevice(integer);
CREATE OR REPLACE FUNCTION main_deleteiosdevice(userno integer)
RETURNS integer LANGUAGE sql AS $$
    WITH deleted AS (
        DELETE FROM Main_IOSDevices d WHERE d.UserNo = main_deleteiosdevice.userno RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'main_deleteiosdevice') FROM deleted;
$$;

-- ---------------------------------------------------------------- quick links

DROP FUNCTION IF EXISTS quicklink_getdata(integer);
CREATE OR REPLACE FUNCTION quicklink_getdata(userno integer)
RETURNS TABLE (Seq bigint, Title text, Url text, UserNo integer, OrderId integer, RegDate timestamp, IsActive boolean)
LANGUAGE sql AS $$
    SELECT q.Seq, q.Title, q.Url, q.UserNo, q.OrderId, q.RegDate, q.IsActive
    FROM QuickLink q WHERE q.UserNo = quicklink_getdata.userno AND q.IsActive ORDER BY q.OrderId, q.Seq;
$$;

-- Adds the link after the user's others and returns its row.
DROP FUNCTION IF EXISTS quicklink_addnew(text, text, integer);
CREATE OR REPLACE FUNCTION quicklink_addnew(title text, url text, userno integer)
RETURNS TABLE (Seq bigint, Title text, Url text, UserNo integer, OrderId integer, RegDate timestamp, IsActive boolean)
LANGUAGE sql AS $$
    INSERT INTO QuickLink AS q (Title, Url, UserNo, OrderId)
    VALUES (quicklink_addnew.title, quicklink_addnew.url, quicklink_addnew.userno,
            (SELECT COALESCE(max(o.OrderId), 0) + 1 FROM QuickLink o WHERE o.UserNo = quicklink_addnew.userno AND o.IsActive))
    RETURNING q.Seq, q.Title, q.Url, q.UserNo, q.OrderId, q.RegDate, q.IsActive;
$$;

DROP FUNCTION IF EXISTS quicklink_update(bigint, integer, text, text, integer);
CREATE OR REPLACE FUNCTION quicklink_update(seq bigint, userno integer, title text, url text, orderid integer)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE QuickLink q
        SET UserNo = quicklink_update.userno, Title = quicklink_update.title, Url = quicklink_update.url, OrderId = quicklink_update.orderid
        WHERE q.Seq = quicklink_update.seq
        RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'quicklink_update') FROM changed;
$$;

-- Makes the link inactive and returns its row (none when no active link had that number).
DROP FUNCTION IF EXISTS quicklink_delete(bigint);
CREATE OR REPLACE FUNCTION quicklink_delete(seq bigint)
RETURNS TABLE (Seq bigint, Title text, Url text, UserNo integer, OrderId integer, RegDate timestamp, IsActive boolean)
LANGUAGE sql AS $$
    UPDATE QuickLink q SET IsActive = false
    WHERE q.Seq = quicklink_delete.seq AND q.IsActive
    RETURNING q.Seq, q.Title, q.Url, q.UserNo, q.OrderId, q.RegDate, q.IsActive;
$$;

DROP FUNCTION IF EXISTS quicklink_changeorder(bigint, integer);
CREATE OR REPLACE FUNCTION quicklink_changeorder(seq bigint, orderid integer)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE QuickLink q SET OrderId = quicklink_changeorder.orderid WHERE q.Seq = quicklink_changeorder.seq RETURNING 1)
    SELECT main_rowschanged(count(*)::integer, 'quicklink_changeorder') FROM changed;
$$;

-- ---------------------------------------------------------------- statistics

-- Accesses of the month by application (its project code as the name), most first.
DROP FUNCTION IF EXISTS statistics_getaccessbymonthandapplication(integer, integer);
CREATE OR REPLACE FUNCTION statistics_getaccessbymonthandapplication(year integer, month integer)
RETURNS TABLE (ApplicationNo integer, ApplicationName text, AccessCount integer)
LANGUAGE plpgsql AS $$
DECLARE
    first_day timestamp := make_date(statistics_getaccessbymonthandapplication.year, statistics_getaccessbymonthandapplication.month, 1);
BEGIN
    RETURN QUERY
        SELECT l.ApplicationNo, COALESCE(max(a.ProjectCode), ''), count(*)::integer
        FROM Center_AccessLogs l
        LEFT JOIN Center_Applications a ON a.ApplicationNo = l.ApplicationNo
        WHERE l.AccessDate >= first_day AND l.AccessDate < first_day + interval '1 month'
        GROUP BY l.ApplicationNo
        ORDER BY 3 DESC, 1;
END $$;

-- The rankcount users who accessed the application most in the year.
DROP FUNCTION IF EXISTS statistics_getaccessbyapplicationanduser(integer, integer, integer);
CREATE OR REPLACE FUNCTION statistics_getaccessbyapplicationanduser(year integer, applicationno integer, rankcount integer)
RETURNS TABLE (UserNo integer, UserName text, AccessCount integer)
LANGUAGE plpgsql AS $$
DECLARE
    first_day timestamp := make_date(statistics_getaccessbyapplicationanduser.year, 1, 1);
BEGIN
    RETURN QUERY
        SELECT l.UserNo, COALESCE(max(u.Name_Default), ''), count(*)::integer
        FROM Center_AccessLogs l
        LEFT JOIN Organization_Users u ON u.UserNo = l.UserNo
        WHERE l.ApplicationNo = statistics_getaccessbyapplicationanduser.applicationno
          AND l.AccessDate >= first_day AND l.AccessDate < first_day + interval '1 year'
        GROUP BY l.UserNo
        ORDER BY 3 DESC, 1
        LIMIT statistics_getaccessbyapplicationanduser.rankcount;
END $$;

-- The rankcount users who signed in most on the day of date.
DROP FUNCTION IF EXISTS statistics_getlogincountbydayanduser(timestamp, integer);
CREATE OR REPLACE FUNCTION statistics_getlogincountbydayanduser(date timestamp, rankcount integer)
RETURNS TABLE (UserNo integer, UserName text, LoginCount integer)
LANGUAGE plpgsql AS $$
DECLARE
    first_moment timestamp := date_trunc('day', statistics_getlogincountbydayanduser.date);
BEGIN
    RETURN QUERY
        SELECT l.UserNo, COALESCE(max(u.Name_Default), ''), count(*)::integer
        FROM Center_LoginLogs l
        LEFT JOIN Organization_Users u ON u.UserNo = l.UserNo
        WHERE l.LoginDate >= first_moment AND l.LoginDate < first_moment + interval '1 day'
        GROUP BY l.UserNo
        ORDER BY 3 DESC, 1
        LIMIT statistics_getlogincountbydayanduser.rankcount;
END $$;
