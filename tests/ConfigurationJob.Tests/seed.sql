-- Two folders and one device per restart rule: job1 and job9 can be restarted, every other
-- failed job breaks exactly one rule of JobUuidValidator.
TRUNCATE dms.taskinfo, dms.task, dms.otap_job, dms.jobinfo, dms.returncodeinfo, dms.device, dms.itmmodeltype, dms.system, dms.agency;
SET search_path = dms;
INSERT INTO agency (agency_uuid, agency_name, parent_agency_uuid, root_flag, use_sitewide_license) VALUES
    ('root', 'Root', NULL, 1, 0), ('fleet', 'Fleet', 'root', 0, 0);
INSERT INTO itmmodeltype (itm_model_type_id, itm_model_type_name) VALUES ('T1', 'TPH900');
INSERT INTO device (device_uuid, device_id, device_name, serial_number, device_full_path, itm_model_type_id, agency_uuid, last_job_uuid, template_name, ms_logging_enabled, codeplug_modified, lock_id, sw_version) VALUES
    ('dev1', '1001', 'Radio One', 'SN1', 'Root/Fleet', 'T1', 'fleet', 'job1', 't', false, 0, 0, '1.0'),
    ('dev2', '1002', 'Radio Two', 'SN2', 'Root/Fleet', 'T1', 'fleet', 'job3', 't', false, 0, 0, '1.0'),
    ('dev3', '1003', 'Radio Three', 'SN3', 'Root', 'T1', 'root', 'job4', 't', false, 1, 0, '1.0'),
    ('dev4', '1004', 'Radio Four', 'SN4', 'Root/Fleet', 'T1', 'fleet', 'job5', 't', false, 0, 2, '1.0'),
    ('dev5', '1005', 'Radio Five', 'SN5', 'Root/Fleet', 'T1', 'fleet', 'job6', 't', false, 0, 0, '1.0'),
    ('dev6', '1006', 'Radio Six', 'SN6', 'Root/Fleet', 'T1', 'fleet', 'job7', 't', false, 0, 0, '1.0'),
    ('dev7', '1007', 'Radio Seven', 'SN7', 'Root/Fleet', 'T1', 'fleet', 'job8', 't', false, 0, 0, '1.0'),
    ('dev8', '1008', 'Radio Eight', 'SN8', 'Root/Fleet', 'T1', 'fleet', 'job9', 't', false, 0, 0, '1.0');
INSERT INTO returncodeinfo (returncodeinfo_uuid, return_source, return_code, return_code_date) VALUES
    ('rc1', 1, -1, now()), ('rc2', 1, -1, now()), ('rc4', 1, -1, now()), ('rc5', 1, -1, now()),
    ('rc6', 1, -1037, now()), ('rc7', 1, -1, now()), ('rc8', 1, -1, now());
INSERT INTO jobinfo (job_uuid, device_uuid, created_date, executed_date, job_status, returncodeinfo_uuid, user_name, execute_job_proxy_name) VALUES
    ('job1', 'dev1', now(), now(), 5, 'rc1', 'alice', 'PROXY1'),
    ('job2', 'dev2', now(), now(), 5, 'rc2', 'alice', 'PROXY1'),
    ('job3', 'dev2', now(), now(), 3, NULL, 'alice', NULL),
    ('job4', 'dev3', now(), now(), 5, 'rc4', 'alice', 'PROXY1'),
    ('job5', 'dev4', now(), now(), 5, 'rc5', 'alice', 'PROXY1'),
    ('job6', 'dev5', now(), now(), 5, 'rc6', 'alice', 'PROXY1'),
    ('job7', 'dev6', now(), now(), 5, 'rc7', 'alice', 'PROXY1'),
    ('job8', 'dev7', now(), now(), 5, 'rc8', 'alice', ''),
    ('job9', 'dev8', now(), NULL, 32, NULL, 'alice', NULL);
-- job1 allows no deferrals, a value its restarted copy must keep.
UPDATE jobinfo SET user_defers_allowed = 0 WHERE job_uuid = 'job1';
INSERT INTO otap_job (uuid, identity_uuid, jobinfo_uuid, job_type, jp_uuid, action_type, created_date, modified_date) VALUES
    ('otap7', 'identity', 'job7', 1, 'jp', 1, now(), now());
INSERT INTO task (task_uuid, job_uuid, task_action_type, task_operation_order) VALUES
    ('task1', 'job1', 1, 1), ('task2', 'job1', 7, 2);
INSERT INTO taskinfo (taskinfo_uuid, task_uuid, task_info_operation_order, parameter, value) VALUES
    ('ti1', 'task1', 1, 'SwVersion', '2.0');
