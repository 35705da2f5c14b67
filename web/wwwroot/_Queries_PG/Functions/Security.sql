-- Stored functions of sign-in and security (UserInfoHelper, AuthenticationDac, OtpDac,
-- IPFilterDac, LogDac, AuthorityDac); the tables are in Tables/Security.sql and
-- Tables/Organization.sql. ExecuteQuery reads no row count from a function, only whether it
-- failed: so a function whose caller tests that count raises when it changed no row.

--------------------------------------------------------------------------------------------------
-- The signed-in user and their memberships (UserInfoHelper, UserDac)
--------------------------------------------------------------------------------------------------

-- Two cursors: the user (by number, or by ID when the number is 0), then their memberships,
-- the default one first.
CREATE OR REPLACE FUNCTION Organization_GetUser(userno integer, userid text)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    user_cursor refcursor;
    belong_cursor refcursor;
    found_userno integer;
BEGIN
    SELECT u.UserNo INTO found_userno FROM Organization_Users u
    WHERE (Organization_GetUser.userno <> 0 AND u.UserNo = Organization_GetUser.userno)
       OR (Organization_GetUser.userno = 0 AND u.UserID = Organization_GetUser.userid);

    OPEN user_cursor FOR
        SELECT u.*, u.Name_Default AS Name FROM Organization_Users u WHERE u.UserNo = found_userno;
    RETURN NEXT user_cursor;

    OPEN belong_cursor FOR
        SELECT b.BelongNo, b.UserNo, b.DepartNo, b.PositionNo, b.DutyNo, b.IsDefault, b.UserSortNo,
               COALESCE(d.Name_Default, '') AS DepartName, COALESCE(d.Name_EN, '') AS DepartName_EN,
               COALESCE(d.Name_CH, '') AS DepartName_CH, COALESCE(d.Name_JP, '') AS DepartName_JP,
               COALESCE(d.Name_VN, '') AS DepartName_VN, COALESCE(d.SortNo, 0) AS DepartSortNo,
               COALESCE(d.SenderName, '') AS SenderName,
               COALESCE(p.Name_Default, '') AS PositionName, COALESCE(p.Name_EN, '') AS PositionName_EN,
               COALESCE(p.Name_CH, '') AS PositionName_CH, COALESCE(p.Name_JP, '') AS PositionName_JP,
               COALESCE(p.Name_VN, '') AS PositionName_VN, COALESCE(p.SortNo, 0) AS PositionSortNo,
               COALESCE(t.Name_Default, '') AS DutyName, COALESCE(t.Name_EN, '') AS DutyName_EN,
               COALESCE(t.Name_CH, '') AS DutyName_CH, COALESCE(t.Name_JP, '') AS DutyName_JP,
               COALESCE(t.Name_VN, '') AS DutyName_VN, COALESCE(t.SortNo, 0) AS DutySortNo
        FROM Organization_BelongToDepartment b
        LEFT JOIN Organization_Departments d ON d.DepartNo = b.DepartNo
        LEFT JOIN Organization_Positions p ON p.PositionNo = b.PositionNo
        LEFT JOIN Organization_Duties t ON t.DutyNo = b.DutyNo
        WHERE b.UserNo = found_userno
        ORDER BY b.IsDefault DESC, b.BelongNo;
    RETURN NEXT belong_cursor;
END $$;

-- The name of the department at the top of a department's tree (its own name at the top).
CREATE OR REPLACE FUNCTION Organization_GetTopDepartName(departno integer)
RETURNS text LANGUAGE sql STABLE AS $$
    WITH RECURSIVE chain AS (
        SELECT d.DepartNo, d.ParentNo, d.Name_Default, 0 AS Depth
        FROM Organization_Departments d WHERE d.DepartNo = $1
        UNION ALL
        SELECT d.DepartNo, d.ParentNo, d.Name_Default, c.Depth + 1
        FROM Organization_Departments d JOIN chain c ON d.DepartNo = c.ParentNo
        WHERE c.ParentNo <> 0 AND c.Depth < 100
    )
    SELECT COALESCE((SELECT Name_Default FROM chain ORDER BY Depth DESC LIMIT 1), '')
$$;

-- Two cursors as Organization_GetUser, the user found by employee number; each membership also
-- carries the name of its top department.
CREATE OR REPLACE FUNCTION Organization_GetUser_Belong_EmpId(empid text)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    user_cursor refcursor;
    belong_cursor refcursor;
    found_userno integer;
BEGIN
    SELECT u.UserNo INTO found_userno FROM Organization_Users u
    WHERE u.EmpId = Organization_GetUser_Belong_EmpId.empid AND u.EmpId <> ''
    ORDER BY u.Enabled DESC, u.UserNo LIMIT 1;

    OPEN user_cursor FOR
        SELECT u.*, u.Name_Default AS Name FROM Organization_Users u WHERE u.UserNo = found_userno;
    RETURN NEXT user_cursor;

    OPEN belong_cursor FOR
        SELECT b.BelongNo, b.UserNo, b.DepartNo, b.PositionNo, b.DutyNo, b.IsDefault, b.UserSortNo,
               COALESCE(d.Name_Default, '') AS DepartName, COALESCE(d.Name_EN, '') AS DepartName_EN,
               COALESCE(d.Name_CH, '') AS DepartName_CH, COALESCE(d.Name_JP, '') AS DepartName_JP,
               COALESCE(d.Name_VN, '') AS DepartName_VN, COALESCE(d.SortNo, 0) AS DepartSortNo,
               COALESCE(d.SenderName, '') AS SenderName,
               Organization_GetTopDepartName(b.DepartNo) AS TopDepartName,
               COALESCE(p.Name_Default, '') AS PositionName, COALESCE(p.Name_EN, '') AS PositionName_EN,
               COALESCE(p.Name_CH, '') AS PositionName_CH, COALESCE(p.Name_JP, '') AS PositionName_JP,
               COALESCE(p.Name_VN, '') AS PositionName_VN, COALESCE(p.SortNo, 0) AS PositionSortNo,
               COALESCE(t.Name_Default, '') AS DutyName, COALESCE(t.Name_EN, '') AS DutyName_EN,
               COALESCE(t.Name_CH, '') AS DutyName_CH, COALESCE(t.Name_JP, '') AS DutyName_JP,
               COALESCE(t.Name_VN, '') AS DutyName_VN, COALESCE(t.SortNo, 0) AS DutySortNo
        FROM Organization_BelongToDepartment b
        LEFT JOIN Organization_Departments d ON d.DepartNo = b.DepartNo
        LEFT JOIN Organization_Positions p ON p.PositionNo = b.PositionNo
        LEFT JOIN Organization_Duties t ON t.DutyNo = b.DutyNo
        WHERE b.UserNo = found_userno
        ORDER BY b.IsDefault DESC, b.BelongNo;
    RETURN NEXT belong_cursor;
END $$;

-- One membership with its department, position and duty names (UserInfoHelper.SetBelongToDepartment).
CREATE OR REPLACE FUNCTION Organization_GetBelongUser(belongno bigint)
RETURNS TABLE (BelongNo bigint, UserNo integer, DepartNo integer, PositionNo integer, DutyNo integer,
               IsDefault boolean, DepartName text, DepartName_EN text, DepartName_CH text,
               DepartName_JP text, DepartName_VN text, SenderName text, TopDepartName text,
               PositionName text, PositionName_EN text, PositionName_CH text, PositionName_JP text,
               PositionName_VN text, DutyName text, DutyName_EN text, DutyName_CH text,
               DutyName_JP text, DutyName_VN text)
LANGUAGE sql STABLE AS $$
    SELECT b.BelongNo, b.UserNo, b.DepartNo, b.PositionNo, b.DutyNo, b.IsDefault,
           COALESCE(d.Name_Default, ''), COALESCE(d.Name_EN, ''), COALESCE(d.Name_CH, ''),
           COALESCE(d.Name_JP, ''), COALESCE(d.Name_VN, ''), COALESCE(d.SenderName, ''),
           Organization_GetTopDepartName(b.DepartNo),
           COALESCE(p.Name_Default, ''), COALESCE(p.Name_EN, ''), COALESCE(p.Name_CH, ''),
           COALESCE(p.Name_JP, ''), COALESCE(p.Name_VN, ''),
           COALESCE(t.Name_Default, ''), COALESCE(t.Name_EN, ''), COALESCE(t.Name_CH, ''),
           COALESCE(t.Name_JP, ''), COALESCE(t.Name_VN, '')
    FROM Organization_BelongToDepartment b
    LEFT JOIN Organization_Departments d ON d.DepartNo = b.DepartNo
    LEFT JOIN Organization_Positions p ON p.PositionNo = b.PositionNo
    LEFT JOIN Organization_Duties t ON t.DutyNo = b.DutyNo
    WHERE b.BelongNo = $1
$$;

--------------------------------------------------------------------------------------------------
-- Password check (AuthenticationDac)
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetAuthUserInfo(userno integer, userid text)
RETURNS TABLE (UserNo integer, UserID text, Password text, Enabled boolean, EmpId text)
LANGUAGE sql STABLE AS $$
    SELECT u.UserNo, u.UserID, u.Password, u.Enabled, u.EmpId FROM Organization_Users u
    WHERE ($1 <> 0 AND u.UserNo = $1) OR ($1 = 0 AND u.UserID = $2)
$$;

-- Employee-number sign-in: pwdcompare is 1 when the password is the stored one.
CREATE OR REPLACE FUNCTION Center_GetAuthUserInfo_EmpId(empid text, password text)
RETURNS TABLE (UserNo integer, UserID text, Enabled boolean, EmpId text, pwdcompare integer)
LANGUAGE sql STABLE AS $$
    SELECT u.UserNo, u.UserID, u.Enabled, u.EmpId, CASE WHEN u.Password = $2 THEN 1 ELSE 0 END
    FROM Organization_Users u WHERE u.EmpId = $1 AND u.EmpId <> ''
    ORDER BY u.Enabled DESC, u.UserNo LIMIT 1
$$;

CREATE OR REPLACE FUNCTION Center_UserInfo_EmpId(empid text)
RETURNS TABLE (UserNo integer, UserID text, Enabled boolean, EmpId text)
LANGUAGE sql STABLE AS $$
    SELECT u.UserNo, u.UserID, u.Enabled, u.EmpId
    FROM Organization_Users u WHERE u.EmpId = $1 AND u.EmpId <> ''
    ORDER BY u.Enabled DESC, u.UserNo LIMIT 1
$$;

--------------------------------------------------------------------------------------------------
-- PC sessions (UserInfoHelper and AuthenticationDac share Center_PCSessions)
--------------------------------------------------------------------------------------------------

-- The session of a session ID; UserNo and UserID narrow it down when they are given.
CREATE OR REPLACE FUNCTION Center_GetSessionInfo(userno integer, userid text, sessionid text)
RETURNS TABLE (SessionNo bigint, UserNo integer, UserID text, SessionID text, RegDate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT s.SessionNo, s.UserNo, s.UserID, s.SessionID, s.RegDate FROM Center_PCSessions s
    WHERE s.SessionID = $3 AND ($1 = 0 OR s.UserNo = $1) AND (COALESCE($2, '') = '' OR s.UserID = $2)
$$;

CREATE OR REPLACE FUNCTION Center_SetSessionInfo(userno integer, userid text, sessionid text)
RETURNS SETOF bigint LANGUAGE sql AS $$
    INSERT INTO Center_PCSessions (UserNo, UserID, SessionID) VALUES ($1, COALESCE($2, ''), $3)
    ON CONFLICT (SessionID) DO UPDATE SET UserNo = EXCLUDED.UserNo, UserID = EXCLUDED.UserID, RegDate = now()
    RETURNING SessionNo
$$;

-- Logout deletes its own session; without a session ID every session of the user goes.
DROP FUNCTION IF EXISTS Center_DeleteSessionInfo(integer, text);
CREATE OR REPLACE FUNCTION Center_DeleteSessionInfo(userno integer, sessionid text DEFAULT NULL)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_PCSessions s WHERE s.UserNo = $1 AND ($2 IS NULL OR s.SessionID = $2);
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteSessionInfo: no row';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Center_GetPCSession(sessionid text)
RETURNS TABLE (SessionNo bigint, UserNo integer, SessionID text)
LANGUAGE sql STABLE AS $$
    SELECT s.SessionNo, s.UserNo, s.SessionID FROM Center_PCSessions s WHERE s.SessionID = $1
$$;

CREATE OR REPLACE FUNCTION Center_InsertPCSession(userno integer)
RETURNS TABLE (SessionNo bigint, SessionID text) LANGUAGE sql AS $$
    INSERT INTO Center_PCSessions (UserNo, UserID, SessionID)
    SELECT $1, COALESCE((SELECT u.UserID FROM Organization_Users u WHERE u.UserNo = $1), ''),
           replace(gen_random_uuid()::text, '-', '')
    RETURNING SessionNo, SessionID
$$;

CREATE OR REPLACE FUNCTION Center_InsertPCSession_All(userno integer, sessionid text)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_PCSessions (UserNo, UserID, SessionID)
    SELECT $1, COALESCE((SELECT u.UserID FROM Organization_Users u WHERE u.UserNo = $1), ''), $2
    ON CONFLICT (SessionID) DO UPDATE SET UserNo = EXCLUDED.UserNo, RegDate = now()
    RETURNING SessionNo
$$;

DROP FUNCTION IF EXISTS Center_DeletePCSession(text);
CREATE OR REPLACE FUNCTION Center_DeletePCSession(sessionid text)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_PCSessions s WHERE s.SessionID = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeletePCSession: no row';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Mobile sessions
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetMobileSession(sessionid text)
RETURNS TABLE (SessionNo bigint, UserNo integer, SessionID text, DeviceNo bigint)
LANGUAGE sql STABLE AS $$
    SELECT s.SessionNo, s.UserNo, s.SessionID, s.DeviceNo FROM Center_MobileSessions s WHERE s.SessionID = $1
$$;

CREATE OR REPLACE FUNCTION Center_InsertMobileSession(userno integer, deviceno bigint)
RETURNS TABLE (SessionNo bigint, SessionID text) LANGUAGE sql AS $$
    INSERT INTO Center_MobileSessions (UserNo, SessionID, DeviceNo)
    VALUES ($1, replace(gen_random_uuid()::text, '-', ''), $2)
    RETURNING SessionNo, SessionID
$$;

CREATE OR REPLACE FUNCTION Center_InsertMobileSession_All(userno integer, sessionid text, deviceno bigint)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_MobileSessions (UserNo, SessionID, DeviceNo) VALUES ($1, $2, $3)
    ON CONFLICT (SessionID) DO UPDATE SET UserNo = EXCLUDED.UserNo, DeviceNo = EXCLUDED.DeviceNo, RegDate = now()
    RETURNING SessionNo
$$;

DROP FUNCTION IF EXISTS Center_DeleteMobileSessionInfo(integer);
CREATE OR REPLACE FUNCTION Center_DeleteMobileSessionInfo(userno integer)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_MobileSessions s WHERE s.UserNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteMobileSessionInfo: no row';
    END IF;
END $$;

DROP FUNCTION IF EXISTS Center_DeleteMobileSession(text);
CREATE OR REPLACE FUNCTION Center_DeleteMobileSession(sessionid text)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_MobileSessions s WHERE s.SessionID = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteMobileSession: no row';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- One-time passcodes and the users exempted from them
--------------------------------------------------------------------------------------------------

-- Draws a six-digit number for the user's device, valid until the given time.
CREATE OR REPLACE FUNCTION Center_InsertOTPNumber(userno integer, deviceno bigint, expirationtime timestamp)
RETURNS TABLE (UserNo integer, DeviceNo bigint, Number text, ExpirationTime timestamp)
LANGUAGE sql AS $$
    INSERT INTO Center_OTPNumbers (UserNo, DeviceNo, Number, ExpirationTime)
    VALUES ($1, $2, lpad(floor(random() * 1000000)::integer::text, 6, '0'), $3)
    RETURNING UserNo, DeviceNo, Number, ExpirationTime
$$;

-- The user's newest passcode.
CREATE OR REPLACE FUNCTION Center_GetOTPNumber(userno integer)
RETURNS TABLE (UserNo integer, DeviceNo bigint, Number text, ExpirationTime timestamp)
LANGUAGE sql STABLE AS $$
    SELECT o.UserNo, o.DeviceNo, o.Number, o.ExpirationTime FROM Center_OTPNumbers o
    WHERE o.UserNo = $1 ORDER BY o.OTPNo DESC LIMIT 1
$$;

CREATE OR REPLACE FUNCTION Center_GetExclusionUsersForOTP()
RETURNS TABLE (ExclusionNo bigint, UserNo integer, DepartNo integer, StartDate timestamp,
               EndDate timestamp, Allow boolean, SortNo integer, UserName text, UserName_EN text,
               DepartName text, DepartName_EN text)
LANGUAGE sql STABLE AS $$
    SELECT e.ExclusionNo, e.UserNo, e.DepartNo, e.StartDate, e.EndDate, e.Allow, e.SortNo,
           COALESCE(u.Name_Default, ''), COALESCE(u.Name_EN, ''),
           COALESCE(d.Name_Default, ''), COALESCE(d.Name_EN, '')
    FROM Center_ExclusionUsersForOTP e
    LEFT JOIN Organization_Users u ON u.UserNo = e.UserNo
    LEFT JOIN Organization_Departments d ON d.DepartNo = e.DepartNo
    ORDER BY e.SortNo, e.ExclusionNo
$$;

CREATE OR REPLACE FUNCTION Center_InsertExclusionUsersForOTP(userno integer, departno integer,
    startdate timestamp, enddate timestamp, allow boolean, sortno integer)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_ExclusionUsersForOTP (UserNo, DepartNo, StartDate, EndDate, Allow, SortNo)
    VALUES ($1, $2, $3, $4, $5, $6)
    RETURNING ExclusionNo::integer
$$;

DROP FUNCTION IF EXISTS Center_DeleteExclusionUsersForOTP(bigint);
CREATE OR REPLACE FUNCTION Center_DeleteExclusionUsersForOTP(exclusionno bigint)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_ExclusionUsersForOTP e WHERE e.ExclusionNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteExclusionUsersForOTP: no row';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Failed logins
--------------------------------------------------------------------------------------------------

-- The user is the one numbered, or the one of the ID when the number is 0.
CREATE OR REPLACE FUNCTION Center_GetUserFailedLoginCount(userno integer, userid text)
RETURNS TABLE (FailedLoginCount integer) LANGUAGE sql STABLE AS $$
    SELECT f.FailedLoginCount FROM Center_UserFailedLogins f
    WHERE f.UserNo = CASE WHEN $1 <> 0 THEN $1
                          ELSE (SELECT u.UserNo FROM Organization_Users u WHERE u.UserID = $2) END
$$;

DROP FUNCTION IF EXISTS Center_UpdateUserFailedLogin(integer, text, integer);
CREATE OR REPLACE FUNCTION Center_UpdateUserFailedLogin(userno integer, userid text, failedlogincount integer)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    INSERT INTO Center_UserFailedLogins (UserNo, UserID, FailedLoginCount, ModDate)
        SELECT u.UserNo, u.UserID, $3, now() FROM Organization_Users u
        WHERE ($1 <> 0 AND u.UserNo = $1) OR ($1 = 0 AND u.UserID = $2)
        ON CONFLICT (UserNo) DO UPDATE SET FailedLoginCount = EXCLUDED.FailedLoginCount, ModDate = now();
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateUserFailedLogin: no row';
    END IF;
END $$;

-- Users with at least one failed sign-in since their last reset.
CREATE OR REPLACE FUNCTION Center_GetUserFailedLoginList()
RETURNS TABLE (UserNo integer, UserID text, Name text, FailedLoginCount integer)
LANGUAGE sql STABLE AS $$
    SELECT f.UserNo, COALESCE(u.UserID, f.UserID), COALESCE(u.Name_Default, ''), f.FailedLoginCount
    FROM Center_UserFailedLogins f LEFT JOIN Organization_Users u ON u.UserNo = f.UserNo
    WHERE f.FailedLoginCount > 0
    ORDER BY f.FailedLoginCount DESC, f.UserNo
$$;

CREATE OR REPLACE FUNCTION Center_InsertFailedLoginLogs(userno integer, clientip text, failedlogindate timestamp)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_FailedLoginLogs (UserNo, ClientIP, FailedLoginDate) VALUES ($1, COALESCE($2, ''), $3)
    RETURNING LogNo
$$;

--------------------------------------------------------------------------------------------------
-- Login and access logs
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetLoginLogs(userno integer)
RETURNS TABLE (LogNo bigint, UserNo integer, ClientIP text, LoginDate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT l.LogNo, l.UserNo, l.ClientIP, l.LoginDate FROM Center_LoginLogs l
    WHERE l.UserNo = $1 ORDER BY l.LoginDate DESC, l.LogNo DESC
$$;

CREATE OR REPLACE FUNCTION Center_InsertLoginLog(userno integer, clientip text, logindate timestamp)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_LoginLogs (UserNo, ClientIP, LoginDate) VALUES ($1, COALESCE($2, ''), $3)
    RETURNING LogNo
$$;

CREATE OR REPLACE FUNCTION Center_GetAccessLogs(userno integer)
RETURNS TABLE (LogNo bigint, UserNo integer, ClientIP text, AccessDate timestamp, ApplicationNo integer)
LANGUAGE sql STABLE AS $$
    SELECT a.LogNo, a.UserNo, a.ClientIP, a.AccessDate, a.ApplicationNo FROM Center_AccessLogs a
    WHERE a.UserNo = $1 ORDER BY a.AccessDate DESC, a.LogNo DESC
$$;

CREATE OR REPLACE FUNCTION Center_InsertAccessLog(userno integer, clientip text, accessdate timestamp, applicationno integer)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_AccessLogs (UserNo, ClientIP, AccessDate, ApplicationNo) VALUES ($1, COALESCE($2, ''), $3, $4)
    RETURNING LogNo
$$;

-- Two cursors: one page of access logs, newest first, then the totals. Application 0 and empty
-- name or IP match all; the name and IP match in part. Pages count from 1, and a page past the
-- end gives the last page.
CREATE OR REPLACE FUNCTION Center_GetAccessLog(username text, clientip text, startdate timestamp,
    enddate timestamp, applicationno integer, countperpage integer, currentpageindex integer)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    page_cursor refcursor;
    total_cursor refcursor;
    total_count integer;
    page_count integer;
    page_index integer;
    per_page integer := GREATEST(COALESCE(countperpage, 0), 1);
BEGIN
    SELECT count(*)::integer INTO total_count
    FROM Center_AccessLogs a LEFT JOIN Organization_Users u ON u.UserNo = a.UserNo
    WHERE a.AccessDate >= startdate AND a.AccessDate <= enddate
      AND (COALESCE(applicationno, 0) = 0 OR a.ApplicationNo = applicationno)
      AND (COALESCE(username, '') = '' OR COALESCE(u.Name_Default, '') ILIKE '%' || username || '%')
      AND (COALESCE(clientip, '') = '' OR a.ClientIP LIKE '%' || clientip || '%');

    page_count := GREATEST((total_count + per_page - 1) / per_page, 1);
    page_index := LEAST(GREATEST(COALESCE(currentpageindex, 1), 1), page_count);

    OPEN page_cursor FOR
        SELECT a.LogNo, a.UserNo, a.ClientIP, a.AccessDate, a.ApplicationNo, COALESCE(u.Name_Default, '') AS UserName
        FROM Center_AccessLogs a LEFT JOIN Organization_Users u ON u.UserNo = a.UserNo
        WHERE a.AccessDate >= startdate AND a.AccessDate <= enddate
          AND (COALESCE(applicationno, 0) = 0 OR a.ApplicationNo = applicationno)
          AND (COALESCE(username, '') = '' OR COALESCE(u.Name_Default, '') ILIKE '%' || username || '%')
          AND (COALESCE(clientip, '') = '' OR a.ClientIP LIKE '%' || clientip || '%')
        ORDER BY a.AccessDate DESC, a.LogNo DESC
        LIMIT per_page OFFSET (page_index - 1) * per_page;
    RETURN NEXT page_cursor;

    OPEN total_cursor FOR
        SELECT total_count AS TotalAccessCount, page_count AS TotalPageCount, page_index AS CurrentPageIndex;
    RETURN NEXT total_cursor;
END $$;

--------------------------------------------------------------------------------------------------
-- IP filters of the site and of each application, and the users exempted from them
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetIPFilters()
RETURNS TABLE (FilterNo integer, ClientIP text, Allow boolean, SortNo integer)
LANGUAGE sql STABLE AS $$
    SELECT f.FilterNo, f.ClientIP, f.Allow, f.SortNo FROM Center_IPFilters f ORDER BY f.SortNo, f.FilterNo
$$;

-- A new filter goes last.
CREATE OR REPLACE FUNCTION Center_InsertIPFilter(clientip text, allow boolean)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_IPFilters (ClientIP, Allow, SortNo)
    SELECT $1, $2, COALESCE(MAX(f.SortNo), 0) + 1 FROM Center_IPFilters f
    RETURNING FilterNo
$$;

DROP FUNCTION IF EXISTS Center_UpdateIPFilter(integer, text, boolean);
CREATE OR REPLACE FUNCTION Center_UpdateIPFilter(filterno integer, clientip text, allow boolean)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    UPDATE Center_IPFilters f SET ClientIP = $2, Allow = $3 WHERE f.FilterNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateIPFilter: no row';
    END IF;
END $$;

-- Swaps the filter with its neighbour above (isup) or below; none there changes nothing.
DROP FUNCTION IF EXISTS Center_UpdateIPFilter_SortNo(integer, boolean);
CREATE OR REPLACE FUNCTION Center_UpdateIPFilter_SortNo(filterno integer, isup boolean)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    me record;
    other record;
BEGIN
    SELECT f.FilterNo, f.SortNo INTO me FROM Center_IPFilters f WHERE f.FilterNo = filterno;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateIPFilter_SortNo: nothing to swap';
    END IF;

    -- Numbers the filters 1, 2, ... in their order first, so that equal sort numbers can swap.
    UPDATE Center_IPFilters f SET SortNo = o.RowNo
    FROM (SELECT x.FilterNo, row_number() OVER (ORDER BY x.SortNo, x.FilterNo)::integer AS RowNo
          FROM Center_IPFilters x) o
    WHERE f.FilterNo = o.FilterNo AND f.SortNo <> o.RowNo;
    SELECT f.FilterNo, f.SortNo INTO me FROM Center_IPFilters f WHERE f.FilterNo = filterno;

    IF isup THEN
        SELECT f.FilterNo, f.SortNo INTO other FROM Center_IPFilters f
        WHERE f.SortNo < me.SortNo ORDER BY f.SortNo DESC LIMIT 1;
    ELSE
        SELECT f.FilterNo, f.SortNo INTO other FROM Center_IPFilters f
        WHERE f.SortNo > me.SortNo ORDER BY f.SortNo LIMIT 1;
    END IF;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateIPFilter_SortNo: nothing to swap';
    END IF;

    UPDATE Center_IPFilters f SET SortNo = other.SortNo WHERE f.FilterNo = me.FilterNo;
    UPDATE Center_IPFilters f SET SortNo = me.SortNo WHERE f.FilterNo = other.FilterNo;
END $$;

DROP FUNCTION IF EXISTS Center_DeleteIPFilter(integer);
CREATE OR REPLACE FUNCTION Center_DeleteIPFilter(filterno integer)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_IPFilters f WHERE f.FilterNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteIPFilter: no row';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Center_GetIPFiltersForApplication(applicationno integer)
RETURNS TABLE (FilterNo integer, ApplicationNo integer, ClientIP text, Allow boolean, SortNo integer)
LANGUAGE sql STABLE AS $$
    SELECT f.FilterNo, f.ApplicationNo, f.ClientIP, f.Allow, f.SortNo FROM Center_IPFiltersForApplication f
    WHERE f.ApplicationNo = $1 ORDER BY f.SortNo, f.FilterNo
$$;

CREATE OR REPLACE FUNCTION Center_InsertIPFilterForApplication(applicationno integer, clientip text, allow boolean)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_IPFiltersForApplication (ApplicationNo, ClientIP, Allow, SortNo)
    SELECT $1, $2, $3, COALESCE(MAX(f.SortNo), 0) + 1 FROM Center_IPFiltersForApplication f WHERE f.ApplicationNo = $1
    RETURNING FilterNo
$$;

DROP FUNCTION IF EXISTS Center_UpdateIPFilterForApplication(integer, text, boolean);
CREATE OR REPLACE FUNCTION Center_UpdateIPFilterForApplication(filterno integer, clientip text, allow boolean)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    UPDATE Center_IPFiltersForApplication f SET ClientIP = $2, Allow = $3 WHERE f.FilterNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateIPFilterForApplication: no row';
    END IF;
END $$;

-- Swaps the filter with its neighbour of the same application above (isup) or below.
DROP FUNCTION IF EXISTS Center_UpdateIPFilterForApplication_SortNo(integer, boolean);
CREATE OR REPLACE FUNCTION Center_UpdateIPFilterForApplication_SortNo(filterno integer, isup boolean)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    me record;
    other record;
BEGIN
    SELECT f.FilterNo, f.ApplicationNo, f.SortNo INTO me FROM Center_IPFiltersForApplication f WHERE f.FilterNo = filterno;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateIPFilterForApplication_SortNo: nothing to swap';
    END IF;

    -- Numbers the filters 1, 2, ... in their order first, so that equal sort numbers can swap.
    UPDATE Center_IPFiltersForApplication f SET SortNo = o.RowNo
    FROM (SELECT x.FilterNo, row_number() OVER (ORDER BY x.SortNo, x.FilterNo)::integer AS RowNo
          FROM Center_IPFiltersForApplication x WHERE x.ApplicationNo = me.ApplicationNo) o
    WHERE f.FilterNo = o.FilterNo AND f.SortNo <> o.RowNo;
    SELECT f.FilterNo, f.ApplicationNo, f.SortNo INTO me FROM Center_IPFiltersForApplication f WHERE f.FilterNo = filterno;

    IF isup THEN
        SELECT f.FilterNo, f.SortNo INTO other FROM Center_IPFiltersForApplication f
        WHERE f.ApplicationNo = me.ApplicationNo AND f.SortNo < me.SortNo ORDER BY f.SortNo DESC LIMIT 1;
    ELSE
        SELECT f.FilterNo, f.SortNo INTO other FROM Center_IPFiltersForApplication f
        WHERE f.ApplicationNo = me.ApplicationNo AND f.SortNo > me.SortNo ORDER BY f.SortNo LIMIT 1;
    END IF;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_UpdateIPFilterForApplication_SortNo: nothing to swap';
    END IF;

    UPDATE Center_IPFiltersForApplication f SET SortNo = other.SortNo WHERE f.FilterNo = me.FilterNo;
    UPDATE Center_IPFiltersForApplication f SET SortNo = me.SortNo WHERE f.FilterNo = other.FilterNo;
END $$;

DROP FUNCTION IF EXISTS Center_DeleteIPFilterForApplication(integer);
CREATE OR REPLACE FUNCTION Center_DeleteIPFilterForApplication(filterno integer)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_IPFiltersForApplication f WHERE f.FilterNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteIPFilterForApplication: no row';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Center_GetExclusionUsersForIPFilter()
RETURNS TABLE (ExclusionNo bigint, UserNo integer, DepartNo integer, StartDate timestamp,
               EndDate timestamp, Allow boolean, SortNo integer, UserName text, UserName_EN text,
               DepartName text, DepartName_EN text)
LANGUAGE sql STABLE AS $$
    SELECT e.ExclusionNo, e.UserNo, e.DepartNo, e.StartDate, e.EndDate, e.Allow, e.SortNo,
           COALESCE(u.Name_Default, ''), COALESCE(u.Name_EN, ''),
           COALESCE(d.Name_Default, ''), COALESCE(d.Name_EN, '')
    FROM Center_ExclusionUsersForIPFilter e
    LEFT JOIN Organization_Users u ON u.UserNo = e.UserNo
    LEFT JOIN Organization_Departments d ON d.DepartNo = e.DepartNo
    ORDER BY e.SortNo, e.ExclusionNo
$$;

CREATE OR REPLACE FUNCTION Center_InsertExclusionUsersForIPFilter(userno integer, departno integer,
    startdate timestamp, enddate timestamp, allow boolean, sortno integer)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_ExclusionUsersForIPFilter (UserNo, DepartNo, StartDate, EndDate, Allow, SortNo)
    VALUES ($1, $2, $3, $4, $5, $6)
    RETURNING ExclusionNo::integer
$$;

DROP FUNCTION IF EXISTS Center_DeleteExclusionUsersForIPFilter(bigint);
CREATE OR REPLACE FUNCTION Center_DeleteExclusionUsersForIPFilter(exclusionno bigint)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Center_ExclusionUsersForIPFilter e WHERE e.ExclusionNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Center_DeleteExclusionUsersForIPFilter: no row';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Site and custom-organisation permissions (AuthorityDac)
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Authority_GetSitePermissions()
RETURNS TABLE (UserNo integer, ModUserNo integer, ModDate timestamp, PermissionType integer)
LANGUAGE sql STABLE AS $$
    SELECT p.UserNo, p.ModUserNo, p.ModDate, p.PermissionType FROM Authority_SitePermissions p ORDER BY p.UserNo
$$;

CREATE OR REPLACE FUNCTION Authority_GetSitePermission(userno integer)
RETURNS TABLE (UserNo integer, ModUserNo integer, ModDate timestamp, PermissionType integer)
LANGUAGE sql STABLE AS $$
    SELECT p.UserNo, p.ModUserNo, p.ModDate, p.PermissionType FROM Authority_SitePermissions p WHERE p.UserNo = $1
$$;

-- Sets the user's permission, adding the row when the user has none.
CREATE OR REPLACE FUNCTION Authority_UpdateSitePermission(userno integer, moduserno integer, moddate timestamp, permissiontype integer)
RETURNS SETOF integer LANGUAGE sql AS $$
    INSERT INTO Authority_SitePermissions (UserNo, ModUserNo, ModDate, PermissionType) VALUES ($1, $2, $3, $4)
    ON CONFLICT (UserNo) DO UPDATE SET ModUserNo = EXCLUDED.ModUserNo, ModDate = EXCLUDED.ModDate,
        PermissionType = EXCLUDED.PermissionType
    RETURNING UserNo
$$;

CREATE OR REPLACE FUNCTION Authority_GetCustomOrgPermissions()
RETURNS TABLE (UserNo integer, ModUserNo integer, ModDate timestamp, PermissionType integer)
LANGUAGE sql STABLE AS $$
    SELECT p.UserNo, p.ModUserNo, p.ModDate, p.PermissionType FROM Authority_CustomOrgPermissions p ORDER BY p.UserNo
$$;

CREATE OR REPLACE FUNCTION Authority_GetCustomOrgPermission(userno integer)
RETURNS TABLE (UserNo integer, ModUserNo integer, ModDate timestamp, PermissionType integer)
LANGUAGE sql STABLE AS $$
    SELECT p.UserNo, p.ModUserNo, p.ModDate, p.PermissionType FROM Authority_CustomOrgPermissions p WHERE p.UserNo = $1
$$;

CREATE OR REPLACE FUNCTION Authority_UpdateCustomOrgPermissions(userno integer, moduserno integer, moddate timestamp, permissiontype integer)
RETURNS SETOF integer LANGUAGE sql AS $$
    INSERT INTO Authority_CustomOrgPermissions (UserNo, ModUserNo, ModDate, PermissionType) VALUES ($1, $2, $3, $4)
    ON CONFLICT (UserNo) DO UPDATE SET ModUserNo = EXCLUDED.ModUserNo, ModDate = EXCLUDED.ModDate,
        PermissionType = EXCLUDED.PermissionType
    RETURNING UserNo
$$;

--------------------------------------------------------------------------------------------------
-- Module permissions and module access restrictions. An entry names a user (UserNo) or, with
-- UserNo 0, a department (DepartNo); the lists give its Code (that number) and Name.
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Authority_InsertModulePermission(applicationno integer, userno integer,
    departno integer, userofdepart text, reguserno integer)
RETURNS SETOF integer LANGUAGE sql AS $$
    INSERT INTO Authority_ModulePermissions (ApplicationNo, UserNo, DepartNo, UserofDepart, RegUserNo)
    VALUES ($1, $2, $3, COALESCE($4, ''), $5)
    RETURNING ModulePermissionNo
$$;

DROP FUNCTION IF EXISTS Authority_DeleteModulePermission(integer);
CREATE OR REPLACE FUNCTION Authority_DeleteModulePermission(modulepermissionno integer)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Authority_ModulePermissions p WHERE p.ModulePermissionNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Authority_DeleteModulePermission: no row';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Authority_ListModulePermission(applicationno integer)
RETURNS TABLE (ModulePermissionNo integer, ApplicationNo integer, UserNo integer, DepartNo integer,
               Code integer, Name text, UserofDepart text, RegUserNo integer, RegDate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT p.ModulePermissionNo, p.ApplicationNo, p.UserNo, p.DepartNo,
           CASE WHEN p.UserNo <> 0 THEN p.UserNo ELSE p.DepartNo END,
           CASE WHEN p.UserNo <> 0 THEN COALESCE(u.Name_Default, '') ELSE COALESCE(d.Name_Default, '') END,
           p.UserofDepart, p.RegUserNo, p.RegDate
    FROM Authority_ModulePermissions p
    LEFT JOIN Organization_Users u ON u.UserNo = p.UserNo
    LEFT JOIN Organization_Departments d ON d.DepartNo = p.DepartNo
    WHERE p.ApplicationNo = $1 ORDER BY p.ModulePermissionNo
$$;

-- How many entries give the user the application: their own, or one of a department they belong to.
CREATE OR REPLACE FUNCTION Authority_GetModulePermission(applicationno integer, userno integer)
RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM Authority_ModulePermissions p
    WHERE p.ApplicationNo = $1
      AND ((p.UserNo <> 0 AND p.UserNo = $2)
        OR (p.UserNo = 0 AND p.DepartNo IN (SELECT b.DepartNo FROM Organization_BelongToDepartment b WHERE b.UserNo = $2)))
$$;

CREATE OR REPLACE FUNCTION Authority_InsertModuleAccessrestriction(applicationno integer, userno integer,
    departno integer, userofdepart text, reguserno integer)
RETURNS SETOF integer LANGUAGE sql AS $$
    INSERT INTO Authority_ModuleAccessrestrictions (ApplicationNo, UserNo, DepartNo, UserofDepart, RegUserNo)
    VALUES ($1, $2, $3, COALESCE($4, ''), $5)
    RETURNING ModuleAccessrestrictionNo
$$;

DROP FUNCTION IF EXISTS Authority_DeleteModuleAccessrestriction(integer);
CREATE OR REPLACE FUNCTION Authority_DeleteModuleAccessrestriction(moduleaccessrestrictionno integer)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM Authority_ModuleAccessrestrictions r WHERE r.ModuleAccessrestrictionNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Authority_DeleteModuleAccessrestriction: no row';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Authority_ListModuleAccessrestriction(applicationno integer)
RETURNS TABLE (ModuleAccessrestrictionNo integer, ApplicationNo integer, UserNo integer, DepartNo integer,
               Code integer, Name text, UserofDepart text, RegUserNo integer, RegDate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT r.ModuleAccessrestrictionNo, r.ApplicationNo, r.UserNo, r.DepartNo,
           CASE WHEN r.UserNo <> 0 THEN r.UserNo ELSE r.DepartNo END,
           CASE WHEN r.UserNo <> 0 THEN COALESCE(u.Name_Default, '') ELSE COALESCE(d.Name_Default, '') END,
           r.UserofDepart, r.RegUserNo, r.RegDate
    FROM Authority_ModuleAccessrestrictions r
    LEFT JOIN Organization_Users u ON u.UserNo = r.UserNo
    LEFT JOIN Organization_Departments d ON d.DepartNo = r.DepartNo
    WHERE r.ApplicationNo = $1 ORDER BY r.ModuleAccessrestrictionNo
$$;

-- How many restrictions keep the user, or the given department, out of the application.
CREATE OR REPLACE FUNCTION Authority_GetModuleAccessrestriction(applicationno integer, userno integer, departno integer)
RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM Authority_ModuleAccessrestrictions r
    WHERE r.ApplicationNo = $1
      AND ((r.UserNo <> 0 AND r.UserNo = $2) OR (r.UserNo = 0 AND r.DepartNo <> 0 AND r.DepartNo = $3))
$$;
