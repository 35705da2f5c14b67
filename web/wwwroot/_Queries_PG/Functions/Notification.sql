-- Functions of the notification rows (NotificationServiceDac) and of the OpenAI log (OpenAIDac).

-- A push queued for a poller; gives the new row's number.
CREATE OR REPLACE FUNCTION center_insertnotificationdata(devicetype text, modulename text, projectid text, devicekey text, jsondata text)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_NotificationData (DeviceType, ModuleName, ProjectID, DeviceKey, JsonData)
    VALUES (coalesce(devicetype, ''), coalesce(modulename, ''), coalesce(projectid, ''), coalesce(devicekey, ''), coalesce(jsondata, ''))
    RETURNING NotificationDataNo;
$$;

-- A scheduled notification; gives its NotificationNo.
CREATE OR REPLACE FUNCTION center_insertnotificationservice(companyno integer, projectcode text, connectionkey integer, senduserno integer,
    recipientuserno text, recipientdepartno text, startdate timestamp, enddate timestamp, repeattype text, repeatoptions text)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_NotificationService (CompanyNo, ProjectCode, Connectionkey, SendUserNo, RecipientUserNo, RecipientDepartNo,
                                            StartDate, EndDate, RepeatType, RepeatOptions)
    VALUES (companyno, coalesce(projectcode, ''), connectionkey, senduserno, coalesce(recipientuserno, ''), coalesce(recipientdepartno, ''),
            startdate, enddate, coalesce(repeattype, ''), coalesce(repeatoptions, ''))
    RETURNING NotificationNo;
$$;

-- An alarm of a scheduled notification; gives its number, or nothing when the notification is unknown.
DROP FUNCTION IF EXISTS center_insertnotificationservice_alarmdetail(bigint, text, interval, integer, text, text);
CREATE OR REPLACE FUNCTION center_insertnotificationservice_alarmdetail(notificationno bigint, alarmcode text, alarmstarttime interval,
    alarm_time integer, title text, content_json text)
RETURNS SETOF bigint LANGUAGE sql AS $$
    INSERT INTO Center_NotificationService_AlarmDetail (NotificationNo, AlarmCode, AlarmStartTime, Alarm_Time, Title, Content_Json)
    SELECT s.NotificationNo, coalesce(alarmcode, ''), alarmstarttime, alarm_time, coalesce(title, ''), coalesce(content_json, '')
    FROM Center_NotificationService s
    WHERE s.NotificationNo = center_insertnotificationservice_alarmdetail.notificationno
    RETURNING AlarmDetailNo;
$$;

-- Deletes a scheduled notification with its alarms; raises when there is none, so the caller
-- reports false.
DROP FUNCTION IF EXISTS center_deletenotificationservice(bigint);
CREATE OR REPLACE FUNCTION center_deletenotificationservice(notificationno bigint)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM Center_NotificationService_AlarmDetail a WHERE a.NotificationNo = center_deletenotificationservice.notificationno;
    DELETE FROM Center_NotificationService s WHERE s.NotificationNo = center_deletenotificationservice.notificationno;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'no scheduled notification %', notificationno;
    END IF;
END;
$$;

-- Deletes the scheduled notifications of one caller's key in a company and project, with their
-- alarms; raises when there is none.
DROP FUNCTION IF EXISTS center_deletenotificationservice_connectionkey(integer, text, integer);
CREATE OR REPLACE FUNCTION center_deletenotificationservice_connectionkey(companyno integer, projectcode text, connectionkey integer)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    deleted bigint[];
BEGIN
    WITH gone AS (
        DELETE FROM Center_NotificationService s
        WHERE s.CompanyNo = center_deletenotificationservice_connectionkey.companyno
          AND s.ProjectCode = center_deletenotificationservice_connectionkey.projectcode
          AND s.Connectionkey = center_deletenotificationservice_connectionkey.connectionkey
        RETURNING s.NotificationNo
    )
    SELECT array_agg(NotificationNo) INTO deleted FROM gone;
    IF deleted IS NULL THEN
        RAISE EXCEPTION 'no scheduled notification of key %', connectionkey;
    END IF;
    DELETE FROM Center_NotificationService_AlarmDetail a WHERE a.NotificationNo = ANY (deleted);
END;
$$;

-- One OpenAI request or response (type 0 or 1) of a user; gives its number.
CREATE OR REPLACE FUNCTION center_insertopenai(userno integer, type integer, messages text)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO Center_OpenAI (UserNo, Type, Messages) VALUES (userno, type, coalesce(messages, '')) RETURNING OpenAINo;
$$;
