-- Departments, positions and duties, shared groups, personal groups and extra user fields.
-- Arguments carry the names the callers pass (lowercased); inside the bodies the columns are
-- always qualified by their table, so a bare name is an argument.
-- The callers read an update's count through ExecuteQuery, which gets no row count from a SELECT:
-- an update or delete that matches no row raises, so that the count they read is 0.

-- Row shapes of the results whose argument shares a name with one of their columns.
DO $$
BEGIN
    IF to_regtype('organization_department_row') IS NULL THEN
        CREATE TYPE Organization_Department_Row AS (
            DepartNo integer, ModUserNo integer, ModDate timestamp, ParentNo integer,
            Name text, Name_EN text, Name_CH text, Name_JP text, Name_VN text,
            ShortName text, SortNo integer, Enabled boolean, SenderName text);
    END IF;
    IF to_regtype('organization_position_row') IS NULL THEN
        CREATE TYPE Organization_Position_Row AS (
            PositionNo integer, ModUserNo integer, ModUserName text, ModUserName_EN text,
            ModUserName_CH text, ModUserName_JP text, ModUserName_VN text, ModDate timestamp,
            Name text, Name_EN text, Name_CH text, Name_JP text, Name_VN text,
            SortNo integer, Enabled boolean);
    END IF;
    IF to_regtype('organization_duty_row') IS NULL THEN
        CREATE TYPE Organization_Duty_Row AS (
            DutyNo integer, ModUserNo integer, ModUserName text, ModUserName_EN text,
            ModUserName_CH text, ModUserName_JP text, ModUserName_VN text, ModDate timestamp,
            Name text, Name_EN text, Name_CH text, Name_JP text, Name_VN text,
            SortNo integer, Enabled boolean);
    END IF;
    IF to_regtype('organization_member_row') IS NULL THEN
        CREATE TYPE Organization_Member_Row AS (
            UserNo integer, ModUserNo integer, ModDate timestamp, UserID text, Name text, Name_EN text,
            MailAddress text, CellPhone text, CompanyPhone text, ExtensionNumber text, UserPhoto boolean,
            Photo text, Enabled boolean, DepartNo integer, DepartName text, DepartName_EN text,
            DepartSortNo integer, PositionNo integer, PositionName text, PositionName_EN text,
            PositionSortNo integer, DutyNo integer, DutyName text, DutyName_EN text, DutySortNo integer);
    END IF;
    IF to_regtype('organization_infoaddfield_row') IS NULL THEN
        CREATE TYPE Organization_InfoAddfield_Row AS (
            No integer, UserNo integer, RegDate timestamp, ModUserNo integer, ModDate timestamp,
            Code text, Name text, Value text, ValueName text, Type integer, SortNo integer,
            ModAuth boolean, Enabled boolean, DisPlay boolean);
    END IF;
END $$;

-------------------------------------------------------------------------------------------------
-- Departments
-------------------------------------------------------------------------------------------------

-- Departments changed since moddate.
CREATE OR REPLACE FUNCTION Organization_GetDepartments_Mod(moddate timestamp)
RETURNS SETOF Organization_Department_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT d.DepartNo, d.ModUserNo, d.ModDate, d.ParentNo, d.Name_Default, d.Name_EN, d.Name_CH,
           d.Name_JP, d.Name_VN, d.ShortName, d.SortNo, d.Enabled, d.SenderName
    FROM Organization_Departments AS d
    WHERE d.ModDate >= moddate
    ORDER BY d.SortNo, d.DepartNo;
END $$;

-- Every department in sibling order; the disabled ones only when isdisabled is true.
CREATE OR REPLACE FUNCTION Organization_GetDepartments(isdisabled boolean)
RETURNS SETOF Organization_Department_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT d.DepartNo, d.ModUserNo, d.ModDate, d.ParentNo, d.Name_Default, d.Name_EN, d.Name_CH,
           d.Name_JP, d.Name_VN, d.ShortName, d.SortNo, d.Enabled, d.SenderName
    FROM Organization_Departments AS d
    WHERE isdisabled OR d.Enabled
    ORDER BY d.SortNo, d.DepartNo;
END $$;

CREATE OR REPLACE FUNCTION Organization_GetDepartment(departno integer)
RETURNS SETOF Organization_Department_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT d.DepartNo, d.ModUserNo, d.ModDate, d.ParentNo, d.Name_Default, d.Name_EN, d.Name_CH,
           d.Name_JP, d.Name_VN, d.ShortName, d.SortNo, d.Enabled, d.SenderName
    FROM Organization_Departments AS d
    WHERE d.DepartNo = departno;
END $$;

-- The departments the user belongs to (queried as a table: SELECT * FROM ...(@UserNo)).
CREATE OR REPLACE FUNCTION Organization_GetDepartmentsByUser(userno integer)
RETURNS TABLE (DepartNo integer) LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT DISTINCT b.DepartNo FROM Organization_BelongToDepartment AS b WHERE b.UserNo = userno;
END $$;

-- A new department goes last among its siblings; returns its number.
CREATE OR REPLACE FUNCTION Organization_InsertDepartment(moduserno integer, moddate timestamp,
    parentno integer, name text, name_en text, shortname text, enabled boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno integer;
BEGIN
    INSERT INTO Organization_Departments (ModUserNo, ModDate, ParentNo, Name_Default, Name_EN, ShortName, SortNo, Enabled)
    VALUES (moduserno, moddate, parentno, name, name_en, shortname,
            (SELECT COALESCE(MAX(d.SortNo), 0) + 1 FROM Organization_Departments AS d WHERE d.ParentNo = parentno),
            enabled)
    RETURNING Organization_Departments.DepartNo INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Enabled(departno integer, moduserno integer, moddate timestamp, enabled boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET Enabled = enabled, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Every name at once; SenderName only when the caller sends it (else it keeps its value).
CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Names(departno integer, moduserno integer, moddate timestamp,
    name text, name_en text, name_ch text, name_jp text, name_vn text, shortname text, sendername text DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t
    SET Name_Default = name, Name_EN = name_en, Name_CH = name_ch, Name_JP = name_jp, Name_VN = name_vn,
        ShortName = shortname, SenderName = COALESCE(sendername, t.SenderName),
        ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Moving a department puts it last among its new siblings.
CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_ParentNo(departno integer, moduserno integer, moddate timestamp, parentno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t
    SET ParentNo = parentno, ModUserNo = moduserno, ModDate = moddate,
        SortNo = (SELECT COALESCE(MAX(d.SortNo), 0) + 1 FROM Organization_Departments AS d
                  WHERE d.ParentNo = parentno AND d.DepartNo <> departno)
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Puts the department at place sortno among its siblings, which keep their order around it.
CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_SortNo(departno integer, moduserno integer, moddate timestamp, sortno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE parent integer; affected integer;
BEGIN
    SELECT d.ParentNo INTO parent FROM Organization_Departments AS d WHERE d.DepartNo = departno;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    UPDATE Organization_Departments AS t SET SortNo = o.Place + CASE WHEN o.Place >= sortno THEN 1 ELSE 0 END
    FROM (SELECT s.DepartNo, (row_number() OVER (ORDER BY s.SortNo, s.DepartNo))::integer AS Place
          FROM Organization_Departments AS s WHERE s.ParentNo = parent AND s.DepartNo <> departno) AS o
    WHERE t.DepartNo = o.DepartNo;
    UPDATE Organization_Departments AS t SET SortNo = sortno, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- One department column at a time.
CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Name(departno integer, moduserno integer, moddate timestamp, name text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET Name_Default = name, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Name_EN(departno integer, moduserno integer, moddate timestamp, name_en text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET Name_EN = name_en, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Name_VN(departno integer, moduserno integer, moddate timestamp, name_vn text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET Name_VN = name_vn, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Name_CH(departno integer, moduserno integer, moddate timestamp, name_ch text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET Name_CH = name_ch, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_Name_JP(departno integer, moduserno integer, moddate timestamp, name_jp text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET Name_JP = name_jp, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDepartment_ShortName(departno integer, moduserno integer, moddate timestamp, shortname text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Departments AS t SET ShortName = shortname, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DepartNo = departno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-------------------------------------------------------------------------------------------------
-- Positions
-------------------------------------------------------------------------------------------------

-- Positions in their order, with the names of the user who changed each last; the disabled ones
-- only when alsodisabled is true.
CREATE OR REPLACE FUNCTION Organization_GetPositions(alsodisabled boolean)
RETURNS SETOF Organization_Position_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT p.PositionNo, p.ModUserNo, COALESCE(u.Name_Default, ''), COALESCE(u.Name_EN, ''), COALESCE(u.Name_CH, ''),
           COALESCE(u.Name_JP, ''), COALESCE(u.Name_VN, ''), p.ModDate, p.Name_Default, p.Name_EN, p.Name_CH,
           p.Name_JP, p.Name_VN, p.SortNo, p.Enabled
    FROM Organization_Positions AS p
    LEFT JOIN Organization_Users AS u ON u.UserNo = p.ModUserNo
    WHERE alsodisabled OR p.Enabled
    ORDER BY p.SortNo, p.PositionNo;
END $$;

CREATE OR REPLACE FUNCTION Organization_GetPosition(positionno integer)
RETURNS SETOF Organization_Position_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT p.PositionNo, p.ModUserNo, ''::text, ''::text, ''::text, ''::text, ''::text, p.ModDate, p.Name_Default,
           p.Name_EN, p.Name_CH, p.Name_JP, p.Name_VN, p.SortNo, p.Enabled
    FROM Organization_Positions AS p
    WHERE p.PositionNo = positionno;
END $$;

-- A new position goes last; returns its number, or -1 when one of the same name exists.
CREATE OR REPLACE FUNCTION Organization_InsertPosition(moduserno integer, moddate timestamp,
    name text, name_en text, name_ch text, name_jp text, name_vn text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno integer;
BEGIN
    IF EXISTS (SELECT 1 FROM Organization_Positions AS p WHERE p.Name_Default = name) THEN
        RETURN -1;
    END IF;
    INSERT INTO Organization_Positions (ModUserNo, ModDate, Name_Default, Name_EN, Name_CH, Name_JP, Name_VN, SortNo, Enabled)
    VALUES (moduserno, moddate, name, name_en, name_ch, name_jp, name_vn,
            (SELECT COALESCE(MAX(p.SortNo), 0) + 1 FROM Organization_Positions AS p), true)
    RETURNING Organization_Positions.PositionNo INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdatePosition_Enabled(positionno integer, moduserno integer, moddate timestamp, enabled boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Positions AS t SET Enabled = enabled, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- One name at a time.
CREATE OR REPLACE FUNCTION Organization_UpdatePosition_Name(positionno integer, moduserno integer, moddate timestamp, name text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Positions AS t SET Name_Default = name, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdatePosition_Name_EN(positionno integer, moduserno integer, moddate timestamp, name_en text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Positions AS t SET Name_EN = name_en, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdatePosition_Name_CH(positionno integer, moduserno integer, moddate timestamp, name_ch text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Positions AS t SET Name_CH = name_ch, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdatePosition_Name_JP(positionno integer, moduserno integer, moddate timestamp, name_jp text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Positions AS t SET Name_JP = name_jp, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdatePosition_Name_VN(positionno integer, moduserno integer, moddate timestamp, name_vn text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Positions AS t SET Name_VN = name_vn, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Puts the position at place sortno; the others keep their order around it.
CREATE OR REPLACE FUNCTION Organization_UpdatePosition_SortNo(positionno integer, moduserno integer, moddate timestamp, sortno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Organization_Positions AS p WHERE p.PositionNo = positionno) THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    UPDATE Organization_Positions AS t SET SortNo = o.Place + CASE WHEN o.Place >= sortno THEN 1 ELSE 0 END
    FROM (SELECT s.PositionNo, (row_number() OVER (ORDER BY s.SortNo, s.PositionNo))::integer AS Place
          FROM Organization_Positions AS s WHERE s.PositionNo <> positionno) AS o
    WHERE t.PositionNo = o.PositionNo;
    UPDATE Organization_Positions AS t SET SortNo = sortno, ModUserNo = moduserno, ModDate = moddate
    WHERE t.PositionNo = positionno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-------------------------------------------------------------------------------------------------
-- Duties
-------------------------------------------------------------------------------------------------

-- Duties in their order, with the names of the user who changed each last; the disabled ones
-- only when alsodisabled is true.
CREATE OR REPLACE FUNCTION Organization_GetDuties(alsodisabled boolean)
RETURNS SETOF Organization_Duty_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT p.DutyNo, p.ModUserNo, COALESCE(u.Name_Default, ''), COALESCE(u.Name_EN, ''), COALESCE(u.Name_CH, ''),
           COALESCE(u.Name_JP, ''), COALESCE(u.Name_VN, ''), p.ModDate, p.Name_Default, p.Name_EN, p.Name_CH,
           p.Name_JP, p.Name_VN, p.SortNo, p.Enabled
    FROM Organization_Duties AS p
    LEFT JOIN Organization_Users AS u ON u.UserNo = p.ModUserNo
    WHERE alsodisabled OR p.Enabled
    ORDER BY p.SortNo, p.DutyNo;
END $$;

CREATE OR REPLACE FUNCTION Organization_GetDuty(dutyno integer)
RETURNS SETOF Organization_Duty_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT p.DutyNo, p.ModUserNo, ''::text, ''::text, ''::text, ''::text, ''::text, p.ModDate, p.Name_Default,
           p.Name_EN, p.Name_CH, p.Name_JP, p.Name_VN, p.SortNo, p.Enabled
    FROM Organization_Duties AS p
    WHERE p.DutyNo = dutyno;
END $$;

-- A new duty goes last; returns its number, or -1 when one of the same name exists.
CREATE OR REPLACE FUNCTION Organization_InsertDuty(moduserno integer, moddate timestamp,
    name text, name_en text, name_ch text, name_jp text, name_vn text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno integer;
BEGIN
    IF EXISTS (SELECT 1 FROM Organization_Duties AS p WHERE p.Name_Default = name) THEN
        RETURN -1;
    END IF;
    INSERT INTO Organization_Duties (ModUserNo, ModDate, Name_Default, Name_EN, Name_CH, Name_JP, Name_VN, SortNo, Enabled)
    VALUES (moduserno, moddate, name, name_en, name_ch, name_jp, name_vn,
            (SELECT COALESCE(MAX(p.SortNo), 0) + 1 FROM Organization_Duties AS p), true)
    RETURNING Organization_Duties.DutyNo INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDuty_Enabled(dutyno integer, moduserno integer, moddate timestamp, enabled boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Duties AS t SET Enabled = enabled, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- One name at a time.
CREATE OR REPLACE FUNCTION Organization_UpdateDuty_Name(dutyno integer, moduserno integer, moddate timestamp, name text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Duties AS t SET Name_Default = name, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDuty_Name_EN(dutyno integer, moduserno integer, moddate timestamp, name_en text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Duties AS t SET Name_EN = name_en, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDuty_Name_CH(dutyno integer, moduserno integer, moddate timestamp, name_ch text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Duties AS t SET Name_CH = name_ch, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDuty_Name_JP(dutyno integer, moduserno integer, moddate timestamp, name_jp text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Duties AS t SET Name_JP = name_jp, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateDuty_Name_VN(dutyno integer, moduserno integer, moddate timestamp, name_vn text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Duties AS t SET Name_VN = name_vn, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Puts the duty at place sortno; the others keep their order around it.
CREATE OR REPLACE FUNCTION Organization_UpdateDuty_SortNo(dutyno integer, moduserno integer, moddate timestamp, sortno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Organization_Duties AS p WHERE p.DutyNo = dutyno) THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    UPDATE Organization_Duties AS t SET SortNo = o.Place + CASE WHEN o.Place >= sortno THEN 1 ELSE 0 END
    FROM (SELECT s.DutyNo, (row_number() OVER (ORDER BY s.SortNo, s.DutyNo))::integer AS Place
          FROM Organization_Duties AS s WHERE s.DutyNo <> dutyno) AS o
    WHERE t.DutyNo = o.DutyNo;
    UPDATE Organization_Duties AS t SET SortNo = sortno, ModUserNo = moduserno, ModDate = moddate
    WHERE t.DutyNo = dutyno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-------------------------------------------------------------------------------------------------
-- Members of a group: the users of a comma-joined list of user numbers, in the list's order,
-- each with the department, position and duty of their default membership (else their first).
-------------------------------------------------------------------------------------------------
CREATE OR REPLACE FUNCTION Organization_GetUsersOfList(listofusers text)
RETURNS SETOF Organization_Member_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT u.UserNo, u.ModUserNo, u.ModDate, u.UserID, u.Name_Default, u.Name_EN,
           u.MailAddress, u.CellPhone, u.CompanyPhone, u.ExtensionNumber, u.UserPhoto, u.Photo, u.Enabled,
           COALESCE(b.DepartNo, 0), COALESCE(d.Name_Default, ''), COALESCE(d.Name_EN, ''), COALESCE(d.SortNo, 0),
           COALESCE(b.PositionNo, 0), COALESCE(p.Name_Default, ''), COALESCE(p.Name_EN, ''), COALESCE(p.SortNo, 0),
           COALESCE(b.DutyNo, 0), COALESCE(t.Name_Default, ''), COALESCE(t.Name_EN, ''), COALESCE(t.SortNo, 0)
    FROM unnest(string_to_array(listofusers, ',')) WITH ORDINALITY AS l(Item, Place)
    JOIN Organization_Users AS u ON u.UserNo::text = btrim(l.Item)
    LEFT JOIN LATERAL (SELECT m.DepartNo, m.PositionNo, m.DutyNo FROM Organization_BelongToDepartment AS m
                       WHERE m.UserNo = u.UserNo ORDER BY m.IsDefault DESC, m.BelongNo LIMIT 1) AS b ON true
    LEFT JOIN Organization_Departments AS d ON d.DepartNo = b.DepartNo
    LEFT JOIN Organization_Positions AS p ON p.PositionNo = b.PositionNo
    LEFT JOIN Organization_Duties AS t ON t.DutyNo = b.DutyNo
    ORDER BY l.Place;
END $$;

-------------------------------------------------------------------------------------------------
-- Shared groups
-------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_GetCommonGroups()
RETURNS SETOF Organization_CommonGroups LANGUAGE sql AS $$
    SELECT * FROM Organization_CommonGroups ORDER BY SortNo, GroupNo;
$$;

CREATE OR REPLACE FUNCTION Organization_GetCommonGroup(groupno bigint)
RETURNS SETOF Organization_CommonGroups LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT g.* FROM Organization_CommonGroups AS g WHERE g.GroupNo = groupno;
END $$;

CREATE OR REPLACE FUNCTION Organization_GetUsersOfCommonGroup(groupno bigint)
RETURNS SETOF Organization_Member_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT m.* FROM Organization_CommonGroups AS g, Organization_GetUsersOfList(g.ListOfUsers) AS m
    WHERE g.GroupNo = groupno;
END $$;

-- A new group goes last; returns its number.
CREATE OR REPLACE FUNCTION Organization_InsertCommonGroup(moduserno integer, moddate timestamp, name text)
RETURNS bigint LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno bigint;
BEGIN
    INSERT INTO Organization_CommonGroups (ModUserNo, ModDate, Name, SortNo)
    VALUES (moduserno, moddate, name, (SELECT COALESCE(MAX(g.SortNo), 0) + 1 FROM Organization_CommonGroups AS g))
    RETURNING Organization_CommonGroups.GroupNo INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateCommonGroup_Name(groupno bigint, moduserno integer, moddate timestamp, name text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_CommonGroups AS t SET Name = name, ModUserNo = moduserno, ModDate = moddate
    WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Puts the group at place sortno; the others keep their order around it.
CREATE OR REPLACE FUNCTION Organization_UpdateCommonGroup_SortNo(groupno bigint, moduserno integer, moddate timestamp, sortno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Organization_CommonGroups AS g WHERE g.GroupNo = groupno) THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    UPDATE Organization_CommonGroups AS t SET SortNo = o.Place + CASE WHEN o.Place >= sortno THEN 1 ELSE 0 END
    FROM (SELECT s.GroupNo, (row_number() OVER (ORDER BY s.SortNo, s.GroupNo))::integer AS Place
          FROM Organization_CommonGroups AS s WHERE s.GroupNo <> groupno) AS o
    WHERE t.GroupNo = o.GroupNo;
    UPDATE Organization_CommonGroups AS t SET SortNo = sortno, ModUserNo = moduserno, ModDate = moddate
    WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Replaces the member list ('3,7,12').
CREATE OR REPLACE FUNCTION Organization_UpdateCommonGroup_ListOfUsers(groupno bigint, moduserno integer, moddate timestamp, listofusers text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_CommonGroups AS t SET ListOfUsers = listofusers, ModUserNo = moduserno, ModDate = moddate
    WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_DeleteCommonGroup(groupno bigint)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    DELETE FROM Organization_CommonGroups AS t WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-------------------------------------------------------------------------------------------------
-- Personal groups
-------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_GetPersonalGroups(userno integer)
RETURNS SETOF Organization_PersonalGroups LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT g.* FROM Organization_PersonalGroups AS g WHERE g.UserNo = userno ORDER BY g.SortNo, g.GroupNo;
END $$;

CREATE OR REPLACE FUNCTION Organization_GetPersonalGroup(groupno bigint)
RETURNS SETOF Organization_PersonalGroups LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT g.* FROM Organization_PersonalGroups AS g WHERE g.GroupNo = groupno;
END $$;

-- Two tables: the organisation members of the group, then its address-book entries.
CREATE OR REPLACE FUNCTION Organization_GetUsersOfPersonalGroup(groupno bigint)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE members refcursor; outsiders refcursor;
BEGIN
    OPEN members FOR
        SELECT m.* FROM Organization_PersonalGroups AS g, Organization_GetUsersOfList(g.ListOfUsers) AS m
        WHERE g.GroupNo = groupno;
    RETURN NEXT members;
    OPEN outsiders FOR
        SELECT c.Seq, c.Name, c.MailAddress, c.Company, c.Position, c.CellPhone
        FROM Organization_PersonalGroupContacts AS c WHERE c.GroupNo = groupno ORDER BY c.Seq;
    RETURN NEXT outsiders;
END $$;

-- A new group goes last among its owner's; returns its number, or -1 when the owner has one of
-- the same name.
CREATE OR REPLACE FUNCTION Organization_InsertPersonalGroup(userno integer, moddate timestamp, name text)
RETURNS bigint LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno bigint;
BEGIN
    IF EXISTS (SELECT 1 FROM Organization_PersonalGroups AS g WHERE g.UserNo = userno AND g.Name = name) THEN
        RETURN -1;
    END IF;
    INSERT INTO Organization_PersonalGroups (UserNo, ModDate, Name, SortNo)
    VALUES (userno, moddate, name,
            (SELECT COALESCE(MAX(g.SortNo), 0) + 1 FROM Organization_PersonalGroups AS g WHERE g.UserNo = userno))
    RETURNING Organization_PersonalGroups.GroupNo INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdatePersonalGroup_Name(groupno bigint, moddate timestamp, name text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_PersonalGroups AS t SET Name = name, ModDate = moddate WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Puts the group at place sortno among its owner's groups, which keep their order around it.
CREATE OR REPLACE FUNCTION Organization_UpdatePersonalGroup_SortNo(groupno bigint, moddate timestamp, sortno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE ownerno integer; affected integer;
BEGIN
    SELECT g.UserNo INTO ownerno FROM Organization_PersonalGroups AS g WHERE g.GroupNo = groupno;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    UPDATE Organization_PersonalGroups AS t SET SortNo = o.Place + CASE WHEN o.Place >= sortno THEN 1 ELSE 0 END
    FROM (SELECT s.GroupNo, (row_number() OVER (ORDER BY s.SortNo, s.GroupNo))::integer AS Place
          FROM Organization_PersonalGroups AS s WHERE s.UserNo = ownerno AND s.GroupNo <> groupno) AS o
    WHERE t.GroupNo = o.GroupNo;
    UPDATE Organization_PersonalGroups AS t SET SortNo = sortno, ModDate = moddate WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Replaces the member list ('3,7,12').
CREATE OR REPLACE FUNCTION Organization_UpdatePersonalGroup_ListOfUsers(groupno bigint, moddate timestamp, listofusers text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_PersonalGroups AS t SET ListOfUsers = listofusers, ModDate = moddate WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- Removes the group with its address-book entries.
CREATE OR REPLACE FUNCTION Organization_DeletePersonalGroup(groupno bigint)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    DELETE FROM Organization_PersonalGroupContacts AS c WHERE c.GroupNo = groupno;
    DELETE FROM Organization_PersonalGroups AS t WHERE t.GroupNo = groupno;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-------------------------------------------------------------------------------------------------
-- Extra user fields and their combo options
-------------------------------------------------------------------------------------------------

-- Every field in its order (Value and ValueName are empty here).
CREATE OR REPLACE FUNCTION Organization_GetInfoAddfield()
RETURNS SETOF Organization_InfoAddfield_Row LANGUAGE sql AS $$
    SELECT f.No, f.UserNo, f.RegDate, f.ModUserNo, f.ModDate, f.Code, f.Name, ''::text, ''::text, f.Type,
           f.SortNo, f.ModAuth, f.Enabled, f.DisPlay
    FROM Organization_Users_InfoAddfield AS f
    ORDER BY f.SortNo, f.No;
$$;

-- Every field with the user's value, and for a combo the name of the option the value picks.
CREATE OR REPLACE FUNCTION Organization_GetInfoAddfield_UserNo(userno integer)
RETURNS SETOF Organization_InfoAddfield_Row LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT f.No, userno, f.RegDate, f.ModUserNo, f.ModDate, f.Code, f.Name, COALESCE(a.Value, ''),
           COALESCE((SELECT s.Name FROM Organization_Users_InfoAddfield_Sub AS s
                     WHERE s.No = f.No AND s.Code = a.Value ORDER BY s.NoSub LIMIT 1), ''),
           f.Type, f.SortNo, f.ModAuth, f.Enabled, f.DisPlay
    FROM Organization_Users_InfoAddfield AS f
    LEFT JOIN Organization_Users_Addfields AS a ON a.UserNo = userno AND a.Key = f.Code
    ORDER BY f.SortNo, f.No;
END $$;

-- A new field goes last; returns its number.
CREATE OR REPLACE FUNCTION Organization_InsertInfoAddfield(userno integer, moduserno integer, code text, name text,
    type integer, modauth boolean, enabled boolean, display boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno integer;
BEGIN
    INSERT INTO Organization_Users_InfoAddfield (UserNo, ModUserNo, Code, Name, Type, SortNo, ModAuth, Enabled, DisPlay)
    VALUES (userno, moduserno, code, name, type,
            (SELECT COALESCE(MAX(f.SortNo), 0) + 1 FROM Organization_Users_InfoAddfield AS f),
            modauth, enabled, display)
    RETURNING Organization_Users_InfoAddfield.No INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateInfoAddfield(no integer, userno integer, moduserno integer, code text,
    name text, type integer, sortno integer, modauth boolean, enabled boolean, display boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Users_InfoAddfield AS t
    SET UserNo = userno, ModUserNo = moduserno, ModDate = now(), Code = code, Name = name, Type = type,
        SortNo = sortno, ModAuth = modauth, Enabled = enabled, DisPlay = display
    WHERE t.No = no;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateInfoAddfield_SortNo(no integer, moduserno integer, moddate timestamp, sortno integer)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Users_InfoAddfield AS t SET SortNo = sortno, ModUserNo = moduserno, ModDate = moddate
    WHERE t.No = no;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- The options of one field in their order.
CREATE OR REPLACE FUNCTION Organization_GetInfoAddfield_Sub(no integer)
RETURNS SETOF Organization_Users_InfoAddfield_Sub LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT s.* FROM Organization_Users_InfoAddfield_Sub AS s WHERE s.No = no ORDER BY s.SortNo, s.NoSub;
END $$;

-- A new option goes last among its field's; returns its number.
CREATE OR REPLACE FUNCTION Organization_InsertInfoAddfield_Sub(no integer, userno integer, moduserno integer,
    code text, name text, enabled boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE newno integer;
BEGIN
    INSERT INTO Organization_Users_InfoAddfield_Sub (UserNo, No, ModUserNo, Code, Name, SortNo, Enabled)
    VALUES (userno, no, moduserno, code, name,
            (SELECT COALESCE(MAX(s.SortNo), 0) + 1 FROM Organization_Users_InfoAddfield_Sub AS s WHERE s.No = no),
            enabled)
    RETURNING Organization_Users_InfoAddfield_Sub.NoSub INTO newno;
    RETURN newno;
END $$;

CREATE OR REPLACE FUNCTION Organization_UpdateInfoAddfield_Sub(no integer, nosub integer, userno integer, moduserno integer,
    code text, name text, sortno integer, enabled boolean)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    UPDATE Organization_Users_InfoAddfield_Sub AS t
    SET UserNo = userno, ModUserNo = moduserno, ModDate = now(), Code = code, Name = name, SortNo = sortno,
        Enabled = enabled
    WHERE t.No = no AND t.NoSub = nosub;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- The value of one field (key: its Code) for the users of a comma-joined list of numbers.
CREATE OR REPLACE FUNCTION Organization_GetUserAddfields(usernos text, key text)
RETURNS TABLE (UserNo integer, Value text) LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY
    SELECT a.UserNo, a.Value FROM Organization_Users_Addfields AS a
    WHERE a.Key = key AND a.UserNo::text = ANY (string_to_array(replace(usernos, ' ', ''), ','));
END $$;

-- Sets a user's value of one field; nothing is written for a user who does not exist.
CREATE OR REPLACE FUNCTION Organization_Update_Addfields(userno integer, userid text, value text, key text)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE affected integer;
BEGIN
    INSERT INTO Organization_Users_Addfields AS a (UserNo, Key, UserID, Value, ModDate)
    SELECT u.UserNo, key, userid, value, now() FROM Organization_Users AS u WHERE u.UserNo = userno
    ON CONFLICT ON CONSTRAINT organization_users_addfields_pkey DO UPDATE SET UserID = EXCLUDED.UserID, Value = EXCLUDED.Value, ModDate = EXCLUDED.ModDate;
    GET DIAGNOSTICS affected = ROW_COUNT;
    IF affected = 0 THEN
        RAISE EXCEPTION 'No row matched';
    END IF;
    RETURN affected;
END $$;

-- A user's value of one field: no row when the user has none.
CREATE OR REPLACE FUNCTION Organization_Get_Scalar_UserAddfields(userno integer, key text)
RETURNS TABLE (Value text) LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    RETURN QUERY SELECT a.Value FROM Organization_Users_Addfields AS a WHERE a.UserNo = userno AND a.Key = key;
END $$;
