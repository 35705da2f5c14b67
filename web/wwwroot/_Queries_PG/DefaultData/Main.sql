-- The default user settings: FirstProjectCode is the application a user's work opens first.
INSERT INTO Main_DefaultUserSettings (SettingName, SettingValue)
VALUES ('FirstProjectCode', 'Main')
ON CONFLICT DO NOTHING;
