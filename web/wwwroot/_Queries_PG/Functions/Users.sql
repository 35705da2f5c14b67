-- Stored functions of the user jobs (UserDac): lists, searches and pages of users, one user with
-- memberships, accounts, memberships, the order inside a department, counts and messenger rooms.
-- ExecuteQuery gets no row count from a SELECT, so an update or delete that finds no row raises
-- in its function and the caller reports false. The tables are in Tables/Organization.sql and
-- Tables/Users.sql.

--------------------------------------------------------------------------------------------------
-- One row of a user list: the user with one membership (department, position, duty) and the
-- names of each in every language. A user without a membership gets one row of zeros and empty
-- names. ListOrder is the user's place in the list (1, 2, ...), shared by all their rows.
--------------------------------------------------------------------------------------------------
DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_type WHERE typname = 'organization_user_row') THEN
        CREATE TYPE organization_user_row AS (
            UserNo integer, ModUserNo integer, ModDate timestamp, UserID text,
            Name text, Name_EN text, Name_CH text, Name_JP text, Name_VN text,
            MailAddress text, Sex integer, CellPhone text, CompanyPhone text, ExtensionNumber text,
            FaxNumber text, EntranceDate timestamp, BirthDate timestamp, BirthDateType integer,
            UserPhoto boolean, Photo text, Enabled boolean, IsVirtual boolean, EmpId text,
            StateMessage text,
            BelongNo bigint, IsDefault boolean, UserSortNo bigint,
            DepartNo integer, DepartName text, DepartName_EN text, DepartName_CH text,
            DepartName_JP text, DepartName_VN text, ShortName text, TopDepartName text,
            DepartSortNo integer,
            PositionNo integer, PositionName text, PositionName_EN text, PositionName_CH text,
            PositionName_JP text, PositionName_VN text, PositionSortNo integer,
            DutyNo integer, DutyName text, DutyName_EN text, DutyName_CH text, DutyName_JP text,
            DutyName_VN text, DutySortNo integer,
            ListOrder bigint);
    END IF;
END $$;

-- The rows of the users that pass the filters: disabled users only with alsodisabled; only the
-- memberships in departnos, or with positionno, when given; only rows where searchtext is found
-- in the field treetype names ('Name', 'UserID', 'Depart', 'Position', 'Duty', 'Mail', 'Phone';
-- any other value searches them all). Users are ordered enabled first, then by the department
-- of their leading row (the default membership among the rows kept), the order set inside that
-- department (users without one after the others), position, duty and name.
CREATE OR REPLACE FUNCTION Organization_UserList(alsodisabled boolean, departnos integer[],
                                                 positionno integer, searchtext text, treetype text)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    WITH r AS (
        SELECT u.UserNo, u.ModUserNo, u.ModDate, u.UserID,
               u.Name_Default AS Name, u.Name_EN, u.Name_CH, u.Name_JP, u.Name_VN,
               u.MailAddress, u.Sex, u.CellPhone, u.CompanyPhone, u.ExtensionNumber, u.FaxNumber,
               u.EntranceDate, u.BirthDate, u.BirthDateType, u.UserPhoto, u.Photo, u.Enabled,
               u.IsVirtual, u.EmpId, u.StateMessage,
               COALESCE(b.BelongNo, 0) AS BelongNo, COALESCE(b.IsDefault, false) AS IsDefault,
               COALESCE((SELECT min(s.SortNo) FROM Organization_SortingEachDepartment s
                         WHERE s.DepartNo = b.DepartNo AND s.UserNo = u.UserNo), b.UserSortNo, 0)::bigint AS UserSortNo,
               COALESCE(b.DepartNo, 0) AS DepartNo,
               COALESCE(d.Name_Default, '') AS DepartName, COALESCE(d.Name_EN, '') AS DepartName_EN,
               COALESCE(d.Name_CH, '') AS DepartName_CH, COALESCE(d.Name_JP, '') AS DepartName_JP,
               COALESCE(d.Name_VN, '') AS DepartName_VN, COALESCE(d.ShortName, '') AS ShortName,
               COALESCE(pd.Name_Default, '') AS TopDepartName, COALESCE(d.SortNo, 0) AS DepartSortNo,
               COALESCE(b.PositionNo, 0) AS PositionNo,
               COALESCE(p.Name_Default, '') AS PositionName, COALESCE(p.Name_EN, '') AS PositionName_EN,
               COALESCE(p.Name_CH, '') AS PositionName_CH, COALESCE(p.Name_JP, '') AS PositionName_JP,
               COALESCE(p.Name_VN, '') AS PositionName_VN, COALESCE(p.SortNo, 0) AS PositionSortNo,
               COALESCE(b.DutyNo, 0) AS DutyNo,
               COALESCE(t.Name_Default, '') AS DutyName, COALESCE(t.Name_EN, '') AS DutyName_EN,
               COALESCE(t.Name_CH, '') AS DutyName_CH, COALESCE(t.Name_JP, '') AS DutyName_JP,
               COALESCE(t.Name_VN, '') AS DutyName_VN, COALESCE(t.SortNo, 0) AS DutySortNo
        FROM Organization_Users u
        LEFT JOIN Organization_BelongToDepartment b ON b.UserNo = u.UserNo
        LEFT JOIN Organization_Departments d ON d.DepartNo = b.DepartNo
        LEFT JOIN Organization_Departments pd ON pd.DepartNo = d.ParentNo
        LEFT JOIN Organization_Positions p ON p.PositionNo = b.PositionNo
        LEFT JOIN Organization_Duties t ON t.DutyNo = b.DutyNo
        WHERE ($1 OR u.Enabled)
          AND ($2 IS NULL OR b.DepartNo = ANY ($2))
          AND ($3 IS NULL OR b.PositionNo = $3)
    ), f AS (
        SELECT r.* FROM r
        WHERE COALESCE($4, '') = ''
           OR (lower(COALESCE($5, '')) NOT IN ('userid', 'depart', 'position', 'duty', 'mail', 'phone')
               AND concat_ws(' ', r.Name, r.Name_EN, r.Name_CH, r.Name_JP, r.Name_VN) ILIKE '%' || $4 || '%')
           OR (lower(COALESCE($5, '')) NOT IN ('name', 'depart', 'position', 'duty', 'mail', 'phone')
               AND concat_ws(' ', r.UserID, r.EmpId) ILIKE '%' || $4 || '%')
           OR (lower(COALESCE($5, '')) NOT IN ('name', 'userid', 'position', 'duty', 'mail', 'phone')
               AND concat_ws(' ', r.DepartName, r.DepartName_EN, r.DepartName_CH, r.DepartName_JP, r.DepartName_VN, r.ShortName) ILIKE '%' || $4 || '%')
           OR (lower(COALESCE($5, '')) NOT IN ('name', 'userid', 'depart', 'duty', 'mail', 'phone')
               AND concat_ws(' ', r.PositionName, r.PositionName_EN, r.PositionName_CH, r.PositionName_JP, r.PositionName_VN) ILIKE '%' || $4 || '%')
           OR (lower(COALESCE($5, '')) NOT IN ('name', 'userid', 'depart', 'position', 'mail', 'phone')
               AND concat_ws(' ', r.DutyName, r.DutyName_EN, r.DutyName_CH, r.DutyName_JP, r.DutyName_VN) ILIKE '%' || $4 || '%')
           OR (lower(COALESCE($5, '')) NOT IN ('name', 'userid', 'depart', 'position', 'duty', 'phone')
               AND r.MailAddress ILIKE '%' || $4 || '%')
           OR (lower(COALESCE($5, '')) NOT IN ('name', 'userid', 'depart', 'position', 'duty', 'mail')
               AND concat_ws(' ', r.CellPhone, r.CompanyPhone, r.ExtensionNumber) ILIKE '%' || $4 || '%')
    ), lead AS (
        SELECT DISTINCT ON (f.UserNo) f.* FROM f ORDER BY f.UserNo, f.IsDefault DESC, f.BelongNo
    ), o AS (
        SELECT lead.UserNo,
               row_number() OVER (ORDER BY lead.Enabled DESC, lead.DepartSortNo, lead.DepartNo,
                                           lead.UserSortNo = 0, lead.UserSortNo, lead.PositionSortNo,
                                           lead.DutySortNo, lead.Name, lead.UserNo) AS ListOrder
        FROM lead
    )
    SELECT f.*, o.ListOrder FROM f JOIN o ON o.UserNo = f.UserNo
$$;

-- A department and every department below it.
CREATE OR REPLACE FUNCTION Organization_DepartmentAndChildren(departno integer)
RETURNS integer[] LANGUAGE sql STABLE AS $$
    WITH RECURSIVE tree AS (
        SELECT d.DepartNo, 0 AS Depth FROM Organization_Departments d WHERE d.DepartNo = $1
        UNION
        SELECT d.DepartNo, tree.Depth + 1 FROM Organization_Departments d
        JOIN tree ON d.ParentNo = tree.DepartNo
        WHERE d.DepartNo <> d.ParentNo AND tree.Depth < 100
    )
    SELECT COALESCE(array_agg(DISTINCT tree.DepartNo), ARRAY[$1]) FROM tree
$$;

-- A list in its order: each user's rows together, the default membership first.
CREATE OR REPLACE FUNCTION Organization_UserListOrdered(alsodisabled boolean, departnos integer[],
                                                        positionno integer, searchtext text, treetype text)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserList($1, $2, $3, $4, $5) l
    ORDER BY l.ListOrder, l.IsDefault DESC, l.BelongNo
$$;

-- One page of a list (pages counted from 1), as two cursors: the number of users ("cnt"), then
-- the rows of the users of the page.
CREATE OR REPLACE FUNCTION Organization_UserPage(currentpageindex integer, pagepercount integer,
                                                 alsodisabled boolean, departnos integer[],
                                                 positionno integer, searchtext text, treetype text)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE
    total_cursor refcursor;
    page_cursor refcursor;
BEGIN
    OPEN total_cursor FOR
        SELECT count(DISTINCT l.UserNo)::integer AS cnt
        FROM Organization_UserList(alsodisabled, departnos, positionno, searchtext, treetype) l;
    RETURN NEXT total_cursor;

    OPEN page_cursor FOR
        SELECT * FROM Organization_UserListOrdered(alsodisabled, departnos, positionno, searchtext, treetype) l
        WHERE l.ListOrder > (currentpageindex - 1)::bigint * pagepercount
          AND l.ListOrder <= currentpageindex::bigint * pagepercount;
    RETURN NEXT page_cursor;
END $$;

-- Users (one row each, their leading membership) and their memberships, as two cursors.
CREATE OR REPLACE FUNCTION Organization_UsersWithBelongs(alsodisabled boolean, moddate timestamp)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE
    user_cursor refcursor;
    belong_cursor refcursor;
BEGIN
    OPEN user_cursor FOR
        SELECT DISTINCT ON (l.ListOrder) l.*
        FROM Organization_UserList(alsodisabled, NULL, NULL, NULL, NULL) l
        WHERE Organization_UsersWithBelongs.moddate IS NULL OR l.ModDate >= Organization_UsersWithBelongs.moddate
        ORDER BY l.ListOrder, l.IsDefault DESC, l.BelongNo;
    RETURN NEXT user_cursor;

    OPEN belong_cursor FOR
        SELECT * FROM Organization_UserListOrdered(alsodisabled, NULL, NULL, NULL, NULL) l
        WHERE l.BelongNo <> 0
          AND (Organization_UsersWithBelongs.moddate IS NULL OR l.ModDate >= Organization_UsersWithBelongs.moddate);
    RETURN NEXT belong_cursor;
END $$;

-- One user (by number, or by ID when the number is 0) and their memberships, as two cursors.
CREATE OR REPLACE FUNCTION Organization_UserWithBelongs(userno integer, userid text)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE
    user_cursor refcursor;
    belong_cursor refcursor;
    found_userno integer;
BEGIN
    SELECT u.UserNo INTO found_userno FROM Organization_Users u
    WHERE (Organization_UserWithBelongs.userno <> 0 AND u.UserNo = Organization_UserWithBelongs.userno)
       OR (Organization_UserWithBelongs.userno = 0 AND u.UserID = Organization_UserWithBelongs.userid);

    OPEN user_cursor FOR
        SELECT u.*, u.Name_Default AS Name FROM Organization_Users u WHERE u.UserNo = found_userno;
    RETURN NEXT user_cursor;

    OPEN belong_cursor FOR
        SELECT * FROM Organization_UserListOrdered(true, NULL, NULL, NULL, NULL) l
        WHERE l.UserNo = found_userno AND l.BelongNo <> 0;
    RETURN NEXT belong_cursor;
END $$;

--------------------------------------------------------------------------------------------------
-- Lists, searches and pages (UserBiz.GetAllUsers..., GetUsersOf..., GetUsersByPosition...)
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_GetAllUsers(alsodisabled boolean)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered($1, NULL, NULL, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetAllUsers_FLOW(alsodisabled boolean)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered($1, NULL, NULL, NULL, NULL)
$$;

-- The enabled users that have a mail address.
CREATE OR REPLACE FUNCTION Organization_GetAllUsers_Mailplug()
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered(false, NULL, NULL, NULL, NULL) l WHERE l.MailAddress <> ''
$$;

-- The disabled users (UserDac.GetDisabledUsers).
CREATE OR REPLACE FUNCTION Organization_GetDisabledUsers()
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered(true, NULL, NULL, NULL, NULL) l WHERE NOT l.Enabled
$$;

CREATE OR REPLACE FUNCTION Organization_GetAllUsers_Paging(currentpageindex integer, pagepercount integer,
                                                           alsodisabled boolean)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserPage($1, $2, $3, NULL, NULL, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetAllUsers_ToSearch(alsodisabled boolean, searchtext text)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered($1, NULL, NULL, $2, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetAllUsers_ToSearch_Paging(currentpageindex integer, pagepercount integer,
                                                                    alsodisabled boolean, searchtext text)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserPage($1, $2, $3, NULL, NULL, $4, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetAllUsers_ToSearch_Field_Paging(currentpageindex integer, pagepercount integer,
                                                                          alsodisabled boolean, searchtext text, treetype text)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserPage($1, $2, $3, NULL, NULL, $4, $5)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUsersByDepartment(departno integer, alsodisabled boolean)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered($2, ARRAY[$1], NULL, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUsersByDepartment_Paging(currentpageindex integer, pagepercount integer,
                                                                    departno integer, alsodisabled boolean)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserPage($1, $2, $4, ARRAY[$3], NULL, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUsersOfDepartmentAndIncludeChild(departno integer, alsodisabled boolean)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered($2, Organization_DepartmentAndChildren($1), NULL, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUsersOfDepartmentAndIncludeChild_Paging(currentpageindex integer, pagepercount integer,
                                                                                   departno integer, alsodisabled boolean)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserPage($1, $2, $4, Organization_DepartmentAndChildren($3), NULL, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUsersByPosition(positionno integer, alsodisabled boolean)
RETURNS SETOF organization_user_row LANGUAGE sql STABLE AS $$
    SELECT * FROM Organization_UserListOrdered($2, NULL, $1, NULL, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUsersByPosition_Paging(currentpageindex integer, pagepercount integer,
                                                                  positionno integer, alsodisabled boolean)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserPage($1, $2, $4, NULL, $3, NULL, NULL)
$$;

-- Two cursors: the users, then their memberships (also read by UserDac's Dapper path).
CREATE OR REPLACE FUNCTION Organization_GetAllUsersWithBelongs(alsodisabled boolean)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UsersWithBelongs($1, NULL)
$$;

CREATE OR REPLACE FUNCTION Organization_GetAllUsersWithBelongs_CrewChat(alsodisabled boolean)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UsersWithBelongs($1, NULL)
$$;

-- The users changed at or after moddate, disabled ones too, with their memberships.
CREATE OR REPLACE FUNCTION Organization_GetAllUsersWithBelongs_Mod(moddate timestamp)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UsersWithBelongs(true, $1)
$$;

--------------------------------------------------------------------------------------------------
-- One user (UserBiz.GetUser_Belong, GetUser_CrewChat)
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_GetUser_Belong(userno integer, userid text)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserWithBelongs($1, $2)
$$;

CREATE OR REPLACE FUNCTION Organization_GetUser_CrewChat(userno integer, userid text)
RETURNS SETOF refcursor LANGUAGE sql AS $$
    SELECT Organization_UserWithBelongs($1, $2)
$$;

--------------------------------------------------------------------------------------------------
-- Accounts (UserBiz.InsertUser ... UpdateUser_Photo, DeleteSessionUserNo)
--------------------------------------------------------------------------------------------------

-- A date before 1900-01-02 (the callers send 0001-01-01 23:59:59 for none) is kept as no date.
CREATE OR REPLACE FUNCTION Organization_UserDate(value timestamp)
RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN $1 < '1900-01-02' THEN NULL ELSE $1 END
$$;

-- The new user's number; no row when the user ID is taken.
CREATE OR REPLACE FUNCTION Organization_InsertUser(moduserno integer, moddate timestamp, userid text, password text,
    name text, name_en text, name_ch text, name_jp text, name_vn text, mailaddress text, sex integer,
    cellphone text, companyphone text, extensionnumber text, entrancedate timestamp, birthdate timestamp,
    birthdatetype integer, userphoto boolean, photo text, timezone text, enabled boolean)
RETURNS TABLE (UserNo integer) LANGUAGE sql AS $$
    INSERT INTO Organization_Users (ModUserNo, ModDate, UserID, Password, PasswordChangeDate, Name_Default,
        Name_EN, Name_CH, Name_JP, Name_VN, MailAddress, Sex, CellPhone, CompanyPhone, ExtensionNumber,
        EntranceDate, BirthDate, BirthDateType, UserPhoto, Photo, TimeZone, Enabled)
    VALUES ($1, $2, $3, COALESCE($4, ''), $2, COALESCE($5, ''), COALESCE($6, ''), COALESCE($7, ''),
        COALESCE($8, ''), COALESCE($9, ''), COALESCE($10, ''), $11, COALESCE($12, ''), COALESCE($13, ''),
        COALESCE($14, ''), Organization_UserDate($15), Organization_UserDate($16), $17, $18,
        COALESCE($19, ''), COALESCE($20, ''), $21)
    ON CONFLICT (UserID) DO NOTHING
    RETURNING Organization_Users.UserNo
$$;

-- The first manager of a new company; no row when the user ID is taken.
CREATE OR REPLACE FUNCTION Organization_InsertFirstManager(userid text, password text, name text, name_en text,
                                                           mailaddress text)
RETURNS TABLE (UserNo integer) LANGUAGE sql AS $$
    INSERT INTO Organization_Users (UserID, Password, Name_Default, Name_EN, MailAddress)
    VALUES ($1, COALESCE($2, ''), COALESCE($3, ''), COALESCE($4, ''), COALESCE($5, ''))
    ON CONFLICT (UserID) DO NOTHING
    RETURNING Organization_Users.UserNo
$$;

CREATE OR REPLACE FUNCTION Organization_UpdateUser_Enabled(userno integer, moduserno integer, moddate timestamp,
                                                           enabled boolean)
RETURNS SETOF integer LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY UPDATE Organization_Users u SET Enabled = $4, ModUserNo = $2, ModDate = $3
        WHERE u.UserNo = $1 RETURNING u.UserNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

-- UserDac reads the number of users changed as a scalar.
CREATE OR REPLACE FUNCTION Organization_UpdateUser_Password(userno integer, moduserno integer, moddate timestamp,
                                                            password text)
RETURNS integer LANGUAGE sql AS $$
    WITH changed AS (
        UPDATE Organization_Users u SET Password = $4, PasswordChangeDate = $3, ModUserNo = $2, ModDate = $3
        WHERE u.UserNo = $1 RETURNING u.UserNo
    )
    SELECT count(*)::integer FROM changed
$$;

-- An empty password keeps the stored one.
CREATE OR REPLACE FUNCTION Organization_UpdateUser(userno integer, moduserno integer, moddate timestamp, password text,
    name text, name_en text, name_ch text, name_jp text, name_vn text, mailaddress text, sex integer,
    cellphone text, companyphone text, extensionnumber text, entrancedate timestamp, birthdate timestamp,
    birthdatetype integer, userphoto boolean, photo text, timezone text)
RETURNS SETOF integer LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY UPDATE Organization_Users u SET ModUserNo = $2, ModDate = $3,
            Password = CASE WHEN COALESCE($4, '') = '' THEN u.Password ELSE $4 END,
            PasswordChangeDate = CASE WHEN COALESCE($4, '') = '' OR $4 = u.Password THEN u.PasswordChangeDate ELSE $3 END,
            Name_Default = COALESCE($5, ''), Name_EN = COALESCE($6, ''), Name_CH = COALESCE($7, ''),
            Name_JP = COALESCE($8, ''), Name_VN = COALESCE($9, ''), MailAddress = COALESCE($10, ''), Sex = $11,
            CellPhone = COALESCE($12, ''), CompanyPhone = COALESCE($13, ''), ExtensionNumber = COALESCE($14, ''),
            EntranceDate = Organization_UserDate($15), BirthDate = Organization_UserDate($16), BirthDateType = $17,
            UserPhoto = $18, Photo = COALESCE($19, ''), TimeZone = COALESCE($20, '')
        WHERE u.UserNo = $1 RETURNING u.UserNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateUser_Personal(userno integer, moduserno integer, moddate timestamp,
    name text, name_en text, name_ch text, name_jp text, name_vn text, mailaddress text, sex integer,
    cellphone text, companyphone text, extensionnumber text, birthdate timestamp, birthdatetype integer,
    entrancedate timestamp)
RETURNS SETOF integer LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY UPDATE Organization_Users u SET ModUserNo = $2, ModDate = $3,
            Name_Default = COALESCE($4, ''), Name_EN = COALESCE($5, ''), Name_CH = COALESCE($6, ''),
            Name_JP = COALESCE($7, ''), Name_VN = COALESCE($8, ''), MailAddress = COALESCE($9, ''), Sex = $10,
            CellPhone = COALESCE($11, ''), CompanyPhone = COALESCE($12, ''), ExtensionNumber = COALESCE($13, ''),
            BirthDate = Organization_UserDate($14), BirthDateType = $15, EntranceDate = Organization_UserDate($16)
        WHERE u.UserNo = $1 RETURNING u.UserNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateUser_Photo(userno integer, moduserno integer, moddate timestamp,
                                                         userphoto boolean, photo text)
RETURNS SETOF integer LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY UPDATE Organization_Users u SET ModUserNo = $2, ModDate = $3, UserPhoto = $4, Photo = COALESCE($5, '')
        WHERE u.UserNo = $1 RETURNING u.UserNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

-- Every PC and mobile session of the user; a user without one raises.
CREATE OR REPLACE FUNCTION Center_DeleteSessionUserNo(userno integer)
RETURNS SETOF bigint LANGUAGE plpgsql AS $$
DECLARE
    pc_sessions integer;
    mobile_sessions integer;
BEGIN
    RETURN QUERY DELETE FROM Center_PCSessions s WHERE s.UserNo = Center_DeleteSessionUserNo.userno
                 RETURNING s.SessionNo;
    GET DIAGNOSTICS pc_sessions = ROW_COUNT;
    RETURN QUERY DELETE FROM Center_MobileSessions s WHERE s.UserNo = Center_DeleteSessionUserNo.userno
                 RETURNING s.SessionNo;
    GET DIAGNOSTICS mobile_sessions = ROW_COUNT;
    IF pc_sessions + mobile_sessions = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Memberships (UserBiz.Insert/Update/DeleteBelongToDepartment): a new default membership makes
-- the user's other memberships not default.
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_InsertBelongToDepartment(userno integer, departno integer, positionno integer,
                                                                 dutyno integer, isdefault boolean)
RETURNS TABLE (BelongNo bigint) LANGUAGE plpgsql AS $$
BEGIN
    IF isdefault THEN
        UPDATE Organization_BelongToDepartment b SET IsDefault = false
        WHERE b.UserNo = Organization_InsertBelongToDepartment.userno;
    END IF;
    RETURN QUERY
        INSERT INTO Organization_BelongToDepartment AS b (UserNo, DepartNo, PositionNo, DutyNo, IsDefault)
        VALUES (userno, departno, positionno, dutyno, isdefault)
        RETURNING b.BelongNo;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateBelongToDepartment(belongno bigint, departno integer, positionno integer,
                                                                 dutyno integer, isdefault boolean)
RETURNS SETOF bigint LANGUAGE plpgsql AS $$
BEGIN
    IF isdefault THEN
        UPDATE Organization_BelongToDepartment b SET IsDefault = false
        WHERE b.BelongNo <> Organization_UpdateBelongToDepartment.belongno
          AND b.UserNo = (SELECT o.UserNo FROM Organization_BelongToDepartment o
                          WHERE o.BelongNo = Organization_UpdateBelongToDepartment.belongno);
    END IF;
    RETURN QUERY
        UPDATE Organization_BelongToDepartment b
        SET DepartNo = Organization_UpdateBelongToDepartment.departno,
            PositionNo = Organization_UpdateBelongToDepartment.positionno,
            DutyNo = Organization_UpdateBelongToDepartment.dutyno,
            IsDefault = Organization_UpdateBelongToDepartment.isdefault
        WHERE b.BelongNo = Organization_UpdateBelongToDepartment.belongno
        RETURNING b.BelongNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Organization_DeleteBelongToDepartment(belongno bigint)
RETURNS SETOF bigint LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY DELETE FROM Organization_BelongToDepartment b WHERE b.BelongNo = $1 RETURNING b.BelongNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Order of the users inside a department (UserBiz.*SortingEachDepartment)
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_GetCountOfSortingEachDepartment(departno integer)
RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM Organization_SortingEachDepartment s WHERE s.DepartNo = $1
$$;

CREATE OR REPLACE FUNCTION Organization_InsertSortingEachDepartment(departno integer, userno integer, sortno integer)
RETURNS TABLE (DataNo bigint) LANGUAGE sql AS $$
    INSERT INTO Organization_SortingEachDepartment (DepartNo, UserNo, SortNo) VALUES ($1, $2, $3)
    RETURNING Organization_SortingEachDepartment.DataNo
$$;

-- userno 0 clears the whole department.
CREATE OR REPLACE FUNCTION Organization_DeleteSortingEachDepartment(departno integer, userno integer)
RETURNS SETOF bigint LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY DELETE FROM Organization_SortingEachDepartment s WHERE s.DepartNo = $1 AND ($2 = 0 OR s.UserNo = $2)
        RETURNING s.DataNo;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Counts and messenger rooms
--------------------------------------------------------------------------------------------------

-- The number of enabled users.
CREATE OR REPLACE FUNCTION Organization_GetUsersCount()
RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM Organization_Users u WHERE u.Enabled
$$;

CREATE OR REPLACE FUNCTION OrganizationCrewChat_RoomNo_UserList(roomno bigint)
RETURNS TABLE (UserNo integer, Enabled boolean, UserPhoto boolean, Photo text)
LANGUAGE sql STABLE AS $$
    SELECT u.UserNo, u.Enabled, u.UserPhoto, u.Photo
    FROM T_CrewChat_UserList c JOIN Organization_Users u ON u.UserNo = c.UserNo
    WHERE c.RoomNo = $1
    ORDER BY c.DataNo
$$;
