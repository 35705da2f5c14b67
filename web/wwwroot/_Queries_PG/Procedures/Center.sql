-- The company database keeps its stored procedures as functions (Functions/); this file keeps the
-- folder that CompanyDac.CreateProcedures reads, and does nothing.
DO $$ BEGIN END $$;
