-- The dms schema the service runs on: tables, keys, defaults and sequences as the DAOs and
-- DmsContext map them. Load it into an empty database with psql -f.
CREATE SCHEMA IF NOT EXISTS dms;
SET search_path = dms;

CREATE SEQUENCE agency_id_seq;
CREATE SEQUENCE system_id_seq;
CREATE SEQUENCE jobinfo_instance_id_seq;

CREATE TABLE agency (
    agency_uuid varchar(32) NOT NULL,
    id numeric(20,0) NOT NULL DEFAULT nextval('agency_id_seq'::regclass),
    agency_name varchar(128) NOT NULL,
    parent_agency_uuid varchar(32),
    root_flag integer NOT NULL,
    template_enforce_mask integer,
    use_sitewide_license integer NOT NULL,
    system_uuid varchar(32) DEFAULT '2'::character varying,
    license_host_identifier varchar(32),
    per_agency_backup_id varchar(32),
    CONSTRAINT agency_pkey PRIMARY KEY (agency_uuid),
    CONSTRAINT valid_parentagency_uuid FOREIGN KEY (parent_agency_uuid) REFERENCES agency (agency_uuid) ON DELETE CASCADE
);
CREATE INDEX agency_per_agency_backup_id_idx ON agency (per_agency_backup_id);
CREATE UNIQUE INDEX id ON agency (id);
CREATE INDEX valid_parentagency_uuid1 ON agency (parent_agency_uuid);

CREATE TABLE system (
    id numeric(20,0) NOT NULL DEFAULT nextval('system_id_seq'::regclass),
    system_uuid varchar(32) NOT NULL,
    version varchar(20) NOT NULL,
    name varchar(128),
    extended_agency_uuid varchar(32) NOT NULL,
    parent_system_uuid varchar(32),
    system_status integer NOT NULL DEFAULT 0,
    spu_schedule varchar(64),
    per_agency_backup_id varchar(32),
    CONSTRAINT system_pkey PRIMARY KEY (system_uuid),
    CONSTRAINT extended_agency_uuid_fk FOREIGN KEY (extended_agency_uuid) REFERENCES agency (agency_uuid) ON DELETE CASCADE
);
CREATE INDEX system_per_agency_backup_id_idx ON system (per_agency_backup_id);

CREATE TABLE itmmodeltype (
    itm_model_type_id varchar(3) NOT NULL,
    itm_model_type_name varchar(32) NOT NULL,
    itm_model_type_name_on_gui varchar(32) NOT NULL DEFAULT 'NotUsed'::character varying,
    itm_model_type_name_in_cps varchar(32) NOT NULL DEFAULT 'NotUsed'::character varying,
    per_agency_backup_id varchar(32),
    CONSTRAINT itmmodeltype_pkey PRIMARY KEY (itm_model_type_id)
);
CREATE INDEX itmmodeltype_per_agency_backup_id_idx ON itmmodeltype (per_agency_backup_id);

CREATE TABLE device (
    device_uuid varchar(32) NOT NULL,
    device_id varchar(65) NOT NULL,
    physical_id varchar(20),
    logical_id varchar(20),
    device_name varchar(128) NOT NULL,
    device_uid varchar(65),
    serial_number varchar(20) NOT NULL,
    device_full_path varchar(1023) NOT NULL,
    template_radio_flag integer NOT NULL DEFAULT 0,
    itm_model_type_id varchar(3),
    agency_uuid varchar(32),
    sw_version varchar(32),
    cp_uuid varchar(32),
    last_job_uuid varchar(32),
    last_executed_job_uuid varchar(32),
    last_cp_update_job_uuid varchar(32),
    unsynchronized boolean NOT NULL DEFAULT false,
    template_name varchar(128) NOT NULL,
    template_modified integer NOT NULL DEFAULT 0,
    template_codeplug_version varchar(32),
    codeplug_modified integer NOT NULL DEFAULT 0,
    last_connect_date timestamp without time zone,
    last_connect_proxy_name varchar(32),
    notes varchar(1024),
    ext_model_type varchar(5),
    notification_id varchar(256),
    ms_logging_enabled boolean NOT NULL,
    hw_config_info varchar(2048),
    hardware_id varchar(32),
    lock_id integer NOT NULL DEFAULT 0,
    per_agency_backup_id varchar(32),
    CONSTRAINT device_pkey PRIMARY KEY (device_uuid),
    CONSTRAINT fkey_agency_uuid FOREIGN KEY (agency_uuid) REFERENCES agency (agency_uuid) ON DELETE CASCADE,
    CONSTRAINT valid_itm_model_type_id__device FOREIGN KEY (itm_model_type_id) REFERENCES itmmodeltype (itm_model_type_id)
);
CREATE UNIQUE INDEX device_id ON device (device_id);
CREATE INDEX device_per_agency_backup_id_idx ON device (per_agency_backup_id);
CREATE UNIQUE INDEX physical_id ON device (physical_id);
CREATE INDEX valid_agency_uuid1 ON device (agency_uuid);
CREATE INDEX valid_itm_model_type_id__device1 ON device (itm_model_type_id);

CREATE TABLE returncodeinfo (
    returncodeinfo_uuid varchar(32) NOT NULL,
    return_source integer NOT NULL,
    return_code integer NOT NULL,
    return_code_date timestamp without time zone NOT NULL,
    per_agency_backup_id varchar(32),
    CONSTRAINT returncodeinfo_pkey PRIMARY KEY (returncodeinfo_uuid)
);
COMMENT ON COLUMN returncodeinfo.returncodeinfo_uuid IS 'Unique ID of the recode';
COMMENT ON COLUMN returncodeinfo.return_code IS 'The return code';
COMMENT ON COLUMN returncodeinfo.return_code_date IS 'Server time stamp';
COMMENT ON COLUMN returncodeinfo.return_source IS 'What is the soruce: server, proxy, radio, etc';
CREATE INDEX returncodeinfo_per_agency_backup_id_idx ON returncodeinfo (per_agency_backup_id);

CREATE TABLE jobinfo (
    job_uuid varchar(32) NOT NULL,
    device_uuid varchar(32) NOT NULL,
    created_date timestamp without time zone,
    executed_date timestamp without time zone,
    job_status integer NOT NULL,
    returncodeinfo_uuid varchar(32),
    user_name varchar(50),
    instance_id integer NOT NULL DEFAULT nextval('jobinfo_instance_id_seq'::regclass),
    execute_job_proxy_name varchar(32),
    notification_message varchar(1024),
    programming_interface integer NOT NULL DEFAULT 1,
    user_defers_allowed integer NOT NULL DEFAULT '-1'::integer,
    forced boolean NOT NULL DEFAULT false,
    ignore_autosync boolean,
    per_agency_backup_id varchar(32),
    CONSTRAINT jobinfo_pkey PRIMARY KEY (job_uuid),
    CONSTRAINT "FK_jobinfo_device_device_uuid" FOREIGN KEY (device_uuid) REFERENCES device (device_uuid) ON DELETE CASCADE,
    CONSTRAINT jobinfo_returncodeinfo_returncodeinfo_uuid_fkey FOREIGN KEY (returncodeinfo_uuid) REFERENCES returncodeinfo (returncodeinfo_uuid)
);
CREATE INDEX device_uuid ON jobinfo (device_uuid);
CREATE UNIQUE INDEX instance_id ON jobinfo (instance_id);
CREATE INDEX jobinfo_per_agency_backup_id_idx ON jobinfo (per_agency_backup_id);
CREATE UNIQUE INDEX "IX_jobinfo_returncodeinfo_uuid" ON jobinfo (returncodeinfo_uuid);

CREATE TABLE otap_job (
    uuid varchar(32) NOT NULL,
    identity_uuid varchar(32) NOT NULL,
    jobinfo_uuid varchar(32) NOT NULL,
    job_type integer NOT NULL,
    jp_uuid varchar(32) NOT NULL,
    updated_cp varchar(32),
    updated_cp_bin varchar(32),
    action_type integer NOT NULL,
    created_date timestamp without time zone NOT NULL,
    modified_date timestamp without time zone NOT NULL,
    per_agency_backup_id varchar(32),
    CONSTRAINT otap_job_pkey PRIMARY KEY (uuid),
    CONSTRAINT fk_otap_job_jobinfo_uuid FOREIGN KEY (jobinfo_uuid) REFERENCES jobinfo (job_uuid) ON DELETE CASCADE
);
CREATE INDEX otap_job_per_agency_backup_id_idx ON otap_job (per_agency_backup_id);
CREATE UNIQUE INDEX "IX_otap_job_jobinfo_uuid" ON otap_job (jobinfo_uuid);

CREATE TABLE task (
    task_uuid varchar(32) NOT NULL,
    job_uuid varchar(32) NOT NULL,
    task_action_type integer NOT NULL,
    task_operation_order integer NOT NULL,
    per_agency_backup_id varchar(32),
    CONSTRAINT task_pkey PRIMARY KEY (task_uuid),
    CONSTRAINT "FK_task_jobinfo_job_uuid" FOREIGN KEY (job_uuid) REFERENCES jobinfo (job_uuid) ON DELETE CASCADE
);
CREATE INDEX dms1 ON task (job_uuid);
CREATE INDEX task_per_agency_backup_id_idx ON task (per_agency_backup_id);

CREATE TABLE taskinfo (
    taskinfo_uuid varchar(32) NOT NULL,
    task_uuid varchar(32) NOT NULL,
    task_info_operation_order integer NOT NULL,
    parameter varchar(1023),
    value varchar(1023),
    per_agency_backup_id varchar(32),
    CONSTRAINT taskinfo_pkey PRIMARY KEY (taskinfo_uuid),
    CONSTRAINT "FK_taskinfo_task_task_uuid" FOREIGN KEY (task_uuid) REFERENCES task (task_uuid) ON DELETE CASCADE
);
CREATE INDEX taskinfo_per_agency_backup_id_idx ON taskinfo (per_agency_backup_id);
CREATE UNIQUE INDEX taskinfo_uuid ON taskinfo (taskinfo_uuid);
CREATE INDEX valid_task_uuid__taskinfo1 ON taskinfo (task_uuid);
