-- The example application: pages under /UI/Main/..., shown in the header menus.
INSERT INTO Center_Applications (ApplicationNo, ProjectCode, SortNo, Status, Option)
VALUES (1, 'Main', 1, 1, '{"type":"Application"}')
ON CONFLICT DO NOTHING;

-- Applications added later take numbers after the ones given here.
DO $$
BEGIN
    PERFORM setval(pg_get_serial_sequence('center_applications', 'applicationno'),
        (SELECT max(ApplicationNo) FROM Center_Applications));
END $$;
