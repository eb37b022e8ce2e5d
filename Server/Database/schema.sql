-- The service database: test definitions, software versions, notifications and the record of
-- service operations. Loaded by tests/run.sh into a new database; each section holds its tables
-- and seed rows.

-- Tests and calibrations (TestType) and their ordered commands.
CREATE TABLE test_types (
    test_id                 integer PRIMARY KEY,
    robot_type              integer NOT NULL,
    button_text             text NOT NULL,
    button_image_path       text NOT NULL DEFAULT '',
    test_message            text NOT NULL DEFAULT '',
    test_image_path         text NOT NULL DEFAULT '',
    show_in_tests           boolean NOT NULL DEFAULT false,
    show_in_calibrations    boolean NOT NULL DEFAULT false,
    show_in_bit_test        boolean NOT NULL DEFAULT false,
    show_in_bit_calibration boolean NOT NULL DEFAULT false,
    robot_configuration     text NOT NULL DEFAULT '',
    software_release_id     integer NOT NULL DEFAULT 0,
    software_test_id        integer NOT NULL DEFAULT 0,
    api_version_id          integer NOT NULL DEFAULT 0
);

CREATE TABLE test_commands (
    test_id            integer NOT NULL REFERENCES test_types,
    command_order      integer NOT NULL,
    command_name       text NOT NULL,
    robot_command      text NOT NULL DEFAULT '',
    api_test_id        integer NOT NULL DEFAULT 0,
    result_name        text NOT NULL DEFAULT '',
    result_min_value   double precision NOT NULL DEFAULT 0,
    result_max_value   double precision NOT NULL DEFAULT 0,
    user_message       text NOT NULL DEFAULT '',
    image_path         text NOT NULL DEFAULT '',
    ok_button_text     text NOT NULL DEFAULT 'None',
    cancel_button_text text NOT NULL DEFAULT 'None',
    PRIMARY KEY (test_id, command_order)
);

-- test rows (robot tests, calibrations and BIT tests)

-- end of test rows

-- Software versions of each robot type, the ESBs (mainboards) they serve and their release files.
CREATE TABLE software_versions (
    version_id          integer PRIMARY KEY,
    robot_type          integer NOT NULL,
    version_name        text NOT NULL,
    software_release_id integer NOT NULL,
    release_file        bytea
);

CREATE TABLE software_version_esbs (
    version_id integer NOT NULL REFERENCES software_versions,
    esb        text NOT NULL
);

-- software version rows

-- end of software version rows

-- Notifications shown to the user for a robot type.
CREATE TABLE notifications (
    notification_id integer PRIMARY KEY,
    robot_type      integer NOT NULL,
    message         text NOT NULL
);

-- notification rows

-- end of notification rows

-- Service operations performed on a robot, by its serial number.
CREATE TABLE service_operations (
    operation_id serial PRIMARY KEY,
    robot_serial text NOT NULL,
    operation    text NOT NULL,
    details      text NOT NULL DEFAULT '',
    performed_at timestamp NOT NULL DEFAULT now()
);
