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

-- test rows (robot tests, calibrations and BIT tests). A step with a user message asks the user
-- first; its robot_command is sent to the robot, whose answer must be within the result range.
-- A BIT test's api_test_id is the id of its bit_test in RobotApi.xml.
INSERT INTO test_types (test_id, robot_type, button_text, button_image_path, test_message, test_image_path, show_in_tests, show_in_calibrations, show_in_bit_test, software_release_id) VALUES
    (101, 1, 'Wire signal test', 'wire.png', 'Checks the wire signal the robot receives', 'wire test.png', true, false, false, 0),
    (102, 1, 'Tilt calibration', 'tilt.png', 'Calibrates the tilt sensor', 'tilt calibration.png', false, true, false, 0),
    (103, 1, 'Drive motors BIT test', 'drive.png', 'Runs the drive motors', '', false, false, true, 0),
    (104, 1, 'Wire gain test', 'wire.png', 'Checks the wire gain (software 12.1.00 and later)', '', true, false, false, 12100),
    (201, 2, 'Wire signal test', 'wire.png', 'Checks the wire signal the robot receives', 'wire test.png', true, false, false, 0),
    (202, 2, 'Tilt calibration', 'tilt.png', 'Calibrates the tilt sensor', 'tilt calibration.png', false, true, false, 0),
    (203, 2, 'Drive motors BIT test', 'drive.png', 'Runs the drive motors', '', false, false, true, 0),
    (301, 3, 'Wire signal test', 'wire.png', 'Checks the wire signal the robot receives', 'wire test.png', true, false, false, 0),
    (302, 3, 'Tilt calibration', 'tilt.png', 'Calibrates the tilt sensor', 'tilt calibration.png', false, true, false, 0),
    (303, 3, 'Drive motors BIT test', 'drive.png', 'Runs the drive motors', '', false, false, true, 0);
INSERT INTO test_commands (test_id, command_order, command_name, robot_command, api_test_id, result_name, result_min_value, result_max_value, user_message, image_path, ok_button_text, cancel_button_text) VALUES
    (101, 1, 'Place the robot', '', 0, '', 0, 0, 'Place the robot inside the perimeter wire', 'wire test.png', 'Ok', 'Cancel'),
    (101, 2, 'Wire gain', 'wire_gain_test', 0, 'API_EEPROM_PARAM_ID_WIRE_GAIN', 20, 80, '', '', 'None', 'None'),
    (102, 1, 'Level the robot', '', 0, '', 0, 0, 'Place the robot on a flat surface', 'tilt calibration.png', 'Ok', 'Cancel'),
    (102, 2, 'Tilt offset', 'tilt_calibration', 0, 'API_EEPROM_PARAM_ID_TILT_CALIBRATION', -50, 50, '', '', 'None', 'None'),
    (103, 1, 'Drive motors', '', 1, '', 0, 0, '', '', 'None', 'None'),
    (104, 1, 'Wire gain', 'wire_gain_test', 0, 'API_EEPROM_PARAM_ID_WIRE_GAIN', 20, 80, '', '', 'None', 'None'),
    (201, 1, 'Place the robot', '', 0, '', 0, 0, 'Place the robot inside the perimeter wire', 'wire test.png', 'Ok', 'Cancel'),
    (201, 2, 'Wire gain', 'wire_gain_test', 0, 'API_EEPROM_PARAM_ID_WIRE_GAIN', 20, 80, '', '', 'None', 'None'),
    (202, 1, 'Level the robot', '', 0, '', 0, 0, 'Place the robot on a flat surface', 'tilt calibration.png', 'Ok', 'Cancel'),
    (202, 2, 'Tilt offset', 'tilt_calibration', 0, 'API_EEPROM_PARAM_ID_TILT_CALIBRATION', -50, 50, '', '', 'None', 'None'),
    (203, 1, 'Drive motors', '', 1, '', 0, 0, '', '', 'None', 'None'),
    (301, 1, 'Place the robot', '', 0, '', 0, 0, 'Place the robot inside the perimeter wire', 'wire test.png', 'Ok', 'Cancel'),
    (301, 2, 'Wire gain', 'wire_gain_test', 0, 'API_EEPROM_PARAM_ID_WIRE_GAIN', 20, 80, '', '', 'None', 'None'),
    (302, 1, 'Level the robot', '', 0, '', 0, 0, 'Place the robot on a flat surface', 'tilt calibration.png', 'Ok', 'Cancel'),
    (302, 2, 'Tilt offset', 'tilt_calibration', 0, 'API_EEPROM_PARAM_ID_TILT_CALIBRATION', -50, 50, '', '', 'None', 'None'),
    (303, 1, 'Drive motors', '', 1, '', 0, 0, '', '', 'None', 'None');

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
-- A release file is text: a header line "ROBOT-FIRMWARE <robot type> <release id> <blocks>", then
-- one line per block, "<data in hex> <checksum>" (see Manager.Robot_burnning).
INSERT INTO software_versions (version_id, robot_type, version_name, software_release_id, release_file) VALUES
    (1, 1, 'RS 12.1.00', 12100, convert_to(E'ROBOT-FIRMWARE RS 12100 5\n5253206D6F77657220736F6674776172 15\n652C2072656C65617365203132313030 A6\n3A2064726976652C206D6F772C207769 3F\n726520616E642063686172676520636F A6\n6E74726F6C2E 5D\n', 'UTF8')),
    (2, 2, 'RC 12.1.00', 12100, convert_to(E'ROBOT-FIRMWARE RC 12100 5\n5243206D6F77657220736F6674776172 05\n652C2072656C65617365203132313030 A6\n3A2064726976652C206D6F772C207769 3F\n726520616E642063686172676520636F A6\n6E74726F6C2E 5D\n', 'UTF8')),
    (3, 3, 'RX 12.1.00', 12100, convert_to(E'ROBOT-FIRMWARE RX 12100 5\n5258206D6F77657220736F6674776172 1A\n652C2072656C65617365203132313030 A6\n3A2064726976652C206D6F772C207769 3F\n726520616E642063686172676520636F A6\n6E74726F6C2E 5D\n', 'UTF8'));
INSERT INTO software_version_esbs (version_id, esb) VALUES
    (1, 'MB-RS-V1'), (1, 'MB-RS-V2'),
    (2, 'MB-RC-V1'), (2, 'MB-RC-V2'),
    (3, 'MB-RX-V1'), (3, 'MB-RX-V2');

-- Notifications shown to the user for a robot type.
CREATE TABLE notifications (
    notification_id integer PRIMARY KEY,
    robot_type      integer NOT NULL,
    message         text NOT NULL
);

-- notification rows
INSERT INTO notifications (notification_id, robot_type, message) VALUES
    (1, 1, 'RS robots: check the blade screws at every service'),
    (2, 1, 'RS robots: a new software version is out'),
    (3, 2, 'RC robots: replace the front wheel bearings after two seasons'),
    (4, 3, 'RX robots: calibrate the tilt sensor after a mainboard replacement');

-- Service operations performed on a robot, by its serial number.
CREATE TABLE service_operations (
    operation_id serial PRIMARY KEY,
    robot_serial text NOT NULL,
    operation    text NOT NULL,
    details      text NOT NULL DEFAULT '',
    performed_at timestamp NOT NULL DEFAULT now()
);
