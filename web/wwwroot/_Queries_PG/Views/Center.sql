-- The users with a custom-organisation permission, under the name ApplicationDac.GetCustomOrg_AuthInfo
-- counts them by (AuthorityBiz.UpdateCustomOrgPermissions writes them, Tables/Security.sql).
CREATE OR REPLACE VIEW CustomOrg_AuthInfo AS
    SELECT p.UserNo, p.ModUserNo, p.ModDate, p.PermissionType FROM Authority_CustomOrgPermissions p;
