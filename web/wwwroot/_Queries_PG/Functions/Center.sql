-- Stored functions of applications, company profile values and site configuration
-- (ApplicationDac, CompanyInformationDac, ConfigurationDac), and the user insert of CompanyDac.
-- The tables are in Tables/Center.sql. A function call reports -1 to ExecuteQuery whatever it
-- changed, so an update that finds no row raises: ExecuteQuery then reports 0, and the caller false.

--------------------------------------------------------------------------------------------------
-- Applications (ApplicationDac)
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetApplications()
RETURNS TABLE (ApplicationNo integer, ProjectCode text, SortNo integer, Status integer, Option text)
LANGUAGE sql STABLE AS $$
    SELECT a.ApplicationNo, a.ProjectCode, a.SortNo, a.Status, a.Option
    FROM Center_Applications a ORDER BY a.SortNo, a.ApplicationNo
$$;

-- By number when it is above 0, otherwise by project code.
CREATE OR REPLACE FUNCTION Center_GetApplication(applicationno integer, projectcode text)
RETURNS TABLE (ApplicationNo integer, ProjectCode text, SortNo integer, Status integer, Option text)
LANGUAGE sql STABLE AS $$
    SELECT a.ApplicationNo, a.ProjectCode, a.SortNo, a.Status, a.Option
    FROM Center_Applications a
    WHERE CASE WHEN $1 > 0 THEN a.ApplicationNo = $1 ELSE lower(a.ProjectCode) = lower($2) END
$$;

CREATE OR REPLACE FUNCTION Center_UpdateApplication_SortNo(applicationno integer, sortno integer)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE Center_Applications a SET SortNo = $2 WHERE a.ApplicationNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No application %', $1;
    END IF;
END $$;

CREATE OR REPLACE FUNCTION Center_UpdateApplication_Status(applicationno integer, status integer)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE Center_Applications a SET Status = $2 WHERE a.ApplicationNo = $1;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No application %', $1;
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Company profile values (CompanyInformationDac). A key read for the first time is stored with
-- the default the caller gives; an insert of a stored key replaces its value.
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetCompanyInformation(moduserno integer, moddate timestamp, key text, defaultvalue text)
RETURNS TABLE (InfoNo integer, ModUserNo integer, ModDate timestamp, Key text, Value text)
LANGUAGE sql AS $$
    INSERT INTO Center_CompanyInformation (ModUserNo, ModDate, Key, Value) VALUES ($1, $2, $3, $4)
    ON CONFLICT (Key) DO NOTHING;
    SELECT i.InfoNo, i.ModUserNo, i.ModDate, i.Key, i.Value FROM Center_CompanyInformation i WHERE i.Key = $3;
$$;

CREATE OR REPLACE FUNCTION Center_InsertCompanyInformation(moduserno integer, moddate timestamp, key text, value text)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_CompanyInformation (ModUserNo, ModDate, Key, Value) VALUES ($1, $2, $3, $4)
    ON CONFLICT (Key) DO UPDATE SET ModUserNo = EXCLUDED.ModUserNo, ModDate = EXCLUDED.ModDate, Value = EXCLUDED.Value
    RETURNING InfoNo
$$;

CREATE OR REPLACE FUNCTION Center_UpdateCompanyInformation(moduserno integer, moddate timestamp, key text, value text)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE Center_CompanyInformation i SET ModUserNo = $1, ModDate = $2, Value = $4 WHERE i.Key = $3;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No company information %', $3;
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- Site configuration (ConfigurationDac), kept as the company profile values are.
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Center_GetConfiguration(moduserno integer, moddate timestamp, key text, defaultvalue text)
RETURNS TABLE (ConfigNo integer, ModUserNo integer, ModDate timestamp, Key text, Value text)
LANGUAGE sql AS $$
    INSERT INTO Center_Configuration (ModUserNo, ModDate, Key, Value) VALUES ($1, $2, $3, $4)
    ON CONFLICT (Key) DO NOTHING;
    SELECT c.ConfigNo, c.ModUserNo, c.ModDate, c.Key, c.Value FROM Center_Configuration c WHERE c.Key = $3;
$$;

CREATE OR REPLACE FUNCTION Center_InsertConfiguration(moduserno integer, moddate timestamp, key text, value text)
RETURNS integer LANGUAGE sql AS $$
    INSERT INTO Center_Configuration (ModUserNo, ModDate, Key, Value) VALUES ($1, $2, $3, $4)
    ON CONFLICT (Key) DO UPDATE SET ModUserNo = EXCLUDED.ModUserNo, ModDate = EXCLUDED.ModDate, Value = EXCLUDED.Value
    RETURNING ConfigNo
$$;

CREATE OR REPLACE FUNCTION Center_UpdateConfiguration(moduserno integer, moddate timestamp, key text, value text)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE Center_Configuration c SET ModUserNo = $1, ModDate = $2, Value = $4 WHERE c.Key = $3;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'No configuration %', $3;
    END IF;
END $$;

--------------------------------------------------------------------------------------------------
-- A user added to a company database from outside it (CompanyDac.InsertUser, CompanyBus): the
-- form of Organization_InsertUser that this caller passes (no other-language names, photo and
-- enabled as 0/1). It inserts through the organisation's own Organization_InsertUser, and raises
-- when that gives no user number, so that the caller's success is true only for a user added.
--------------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION Organization_InsertUser(moduserno integer, moddate timestamp, userid text, password text,
    name text, name_en text, mailaddress text, sex integer, cellphone text, companyphone text, extensionnumber text,
    entrancedate timestamp, birthdate timestamp, userphoto integer, photo text, timezone text, enabled integer)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
    new_userno integer;
BEGIN
    SELECT * INTO new_userno FROM Organization_InsertUser(moduserno := $1, moddate := $2, userid := $3, password := $4,
        name := $5, name_en := $6, name_ch := '', name_jp := '', name_vn := '', mailaddress := $7, sex := $8,
        cellphone := $9, companyphone := $10, extensionnumber := $11, entrancedate := $12, birthdate := $13,
        birthdatetype := 0, userphoto := $14 <> 0, photo := $15, timezone := $16, enabled := $17 <> 0);
    IF coalesce(new_userno, 0) <= 0 THEN
        RAISE EXCEPTION 'User % was not added', $3;
    END IF;
    RETURN new_userno;
END $$;
