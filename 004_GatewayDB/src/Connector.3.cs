/*
 * Builds the gateway's Firebird schema from nothing and then seeds its fixed lookup rows, all
 * inside CreateGatewayTables of the partial Connector class. The method reads its connection
 * string from the shared _fbStringBuilder field, opens one FbConnection and reuses one FbCommand
 * for every step. For each step it swaps CommandText and calls ExecuteNonQuery, in a fixed order:
 * each table followed by its indexes, the generator before its trigger, and then the ink_color,
 * status_convert, snmp_system_info and db_system_info rows. Referenced tables are always created
 * before the tables whose foreign keys point at them. Progress goes to LogManager at trace level,
 * and the outcome comes back as an int code rather than as a thrown exception.
 */
using Gateway.Json;
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Data.Common;
using System.Reflection;
using Gateway.Log;

namespace Gateway.DB {
    /// <summary>
    /// DB Connector Manager.
    /// </summary>
    public partial class Connector {
        /// <summary>
        /// data base and tables create.
        /// </summary>
        /// <returns>SUCCESS:okay, ERROR_TABLE_CREATE:Table creation error, ERROR_BEFORE_INIT:Not initialized</returns>
        private int CreateGatewayTables() {
            // Each trace call builds its source tag from the runtime type name and the current
            // method name. For a plain Connector instance the tag reads
            // Gateway.DB.Connector.CreateGatewayTables. The same expression is repeated before
            // every block, so the trace lines written before a failure show how far creation got.
            LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Create DB", LogLevel.TRC);
            // _fbStringBuilder is the shared connection-string builder, which this method only
            // reads, and it has to be set before the call. When it is null the method stops here
            // with ERROR_BEFORE_INIT, before any connection is made, so the database is left
            // untouched and no failure is logged.
            if (_fbStringBuilder == null) {
                return ERROR_BEFORE_INIT;
            }

            // Using blocks scope both the connection and the single command, so both are disposed
            // on every exit path, including the return from the catch block. One FbCommand serves
            // the whole run: each step overwrites CommandText and executes it. Statements
            // therefore run strictly one after another, and each one sees everything the earlier
            // steps created.
            using (FbConnection connection = new FbConnection(_fbStringBuilder.ConnectionString)) {
                using (FbCommand fbCommand = connection.CreateCommand()) {
                    // Everything from opening the connection to the last seed row sits in one try
                    // block. Any failure, such as an unreachable server, a table that already
                    // exists or a seed row that breaks a constraint, ends the whole run with
                    // ERROR_TABLE_CREATE. This method opens no transaction, so statements that
                    // completed before a failure are not undone here. A second call against a
                    // database that already holds these tables stops at the first CREATE TABLE.
                    try {
                        // Because Open sits inside the try, a bad connection string or an
                        // unreachable server is reported as ERROR_TABLE_CREATE instead of being
                        // thrown to the caller.
                        connection.Open();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: device_specific_data", LogLevel.TRC);
                        // device_specific_data comes first because status_info, job_info,
                        // maintenance_info, temperature_history, usage_info and media_setting_info
                        // all declare foreign keys to its serial_number. A foreign key can only be
                        // declared against a table and key that already exist. The table holds one
                        // row per serial number, and every later row tied directly to a device
                        // needs that row to be present before it can be inserted.
                        fbCommand.CommandText = "CREATE TABLE device_specific_data (serial_number VARCHAR(32), manufacturer VARCHAR(32)  NOT NULL, model_name VARCHAR(32) NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number));";
                        // ExecuteNonQuery returns an affected-row count, which is ignored here and
                        // at every other step; failures are detected only through exceptions.
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: status_convert", LogLevel.TRC);
                        // status_convert has no foreign keys and is keyed by the text column
                        // imgw_error_code. Codes are therefore compared as strings: '010000' and
                        // '10000' are different keys, so leading zeros matter. The updated column
                        // has a database default, but the seed rows below pass an explicit time,
                        // so the default applies only to inserts that leave the column out.
                        // alert_description is a text BLOB with no declared length limit, unlike
                        // the VARCHAR columns around it.
                        fbCommand.CommandText = "CREATE TABLE status_convert (imgw_error_code VARCHAR(32), d4_status_code INTEGER NOT NULL, d4_error_code INTEGER, d4_warning_code INTEGER, device_status INTEGER NOT NULL, printer_status INTEGER NOT NULL, printer_error_state INTEGER NOT NULL, alert_severity INTEGER, alert_training INTEGER, alert_group INTEGER, alert_group_index INTEGER, alert_location VARCHAR(8), alert_code INTEGER, alert_description BLOB SUB_TYPE 1, alert_time VARCHAR(8), is_offline SMALLINT NOT NULL, updated TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, PRIMARY KEY (imgw_error_code));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: status_info", LogLevel.TRC);
                        // status_info allows many rows per device, keyed by serial_number,
                        // status_code and occurred_date_time together. The same status at two
                        // different occurrence times gives two rows, while repeating all three
                        // values violates the key. Through the foreign key, a status can only be
                        // stored for a serial number already in device_specific_data.
                        // occurred_date_time is VARCHAR, so comparisons and ordering on it are by
                        // characters, not by time.
                        fbCommand.CommandText = "CREATE TABLE status_info (serial_number VARCHAR(32), status_code VARCHAR(32), occurred_date_time VARCHAR(32), updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, status_code, occurred_date_time), FOREIGN KEY (serial_number) REFERENCES device_specific_data(serial_number));";
                        // In each block the indexes follow straight after their table, since an
                        // index can only be created on a table that exists. Moving an index step
                        // above its CREATE TABLE would make that step throw and end the run.
                        fbCommand.ExecuteNonQuery();
                        // The primary-key index starts with serial_number, so it helps only
                        // queries that also fix the serial number. This index lets lookups and
                        // range scans on occurred_date_time alone use an index. Because the column
                        // is text, '10:00' sorts before '9:00', so chronological order holds only
                        // if every stored value uses the same fixed-width layout.
                        fbCommand.CommandText = "CREATE INDEX status_info_occurreddt_index on status_info(occurred_date_time)";
                        fbCommand.ExecuteNonQuery();
                        // Unlike occurred_date_time, updated is a real TIMESTAMP, so range filters
                        // and ordering through this index are chronological.
                        fbCommand.CommandText = "CREATE INDEX status_info_update_index on status_info(updated)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: status_message_info", LogLevel.TRC);
                        // status_message_info is a standalone lookup keyed by status_code, with no
                        // foreign key to status_info. Its rows can be inserted or removed without
                        // regard to any device data. Both of its descriptive columns are text
                        // BLOBs, so their length is not capped the way VARCHAR columns are.
                        fbCommand.CommandText = "CREATE TABLE status_message_info (status_code VARCHAR(32), status_details BLOB SUB_TYPE 1, actions BLOB SUB_TYPE 1, updated TIMESTAMP NOT NULL, PRIMARY KEY (status_code));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: job_info", LogLevel.TRC);
                        // job_info holds one row per job per device, keyed by serial_number and
                        // job_index. job_index is VARCHAR(8), so the database rejects a longer
                        // value. Every non-key column is NOT NULL, so an insert has to supply all
                        // of them. The FLOAT columns are single precision in Firebird, about seven
                        // significant digits, whereas the ink tables below use DOUBLE PRECISION
                        // for ink_usage.
                        fbCommand.CommandText = "CREATE TABLE job_info (serial_number VARCHAR(32), job_index VARCHAR(8), start_date_time VARCHAR(32) NOT NULL, finish_date_time VARCHAR(32) NOT NULL, document_name VARCHAR(256) NOT NULL, job_status VARCHAR(16) NOT NULL, print_width FLOAT NOT NULL, print_height FLOAT NOT NULL, horizontal_resolution INTEGER NOT NULL, vertical_resolution INTEGER NOT NULL, print_area FLOAT NOT NULL, print_time FLOAT NOT NULL, print_copy_count INTEGER NOT NULL, print_speed FLOAT NOT NULL, eclosion_type INTEGER NOT NULL, eclosion_mode INTEGER NOT NULL, eclosion_dot_mode INTEGER NOT NULL, print_mode INTEGER NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, job_index), FOREIGN KEY (serial_number) REFERENCES device_specific_data(serial_number));";
                        fbCommand.ExecuteNonQuery();
                        // The composite primary-key index begins with serial_number, so a search
                        // on job_index alone cannot use it; this index covers that case.
                        fbCommand.CommandText = "CREATE INDEX job_info_jobindex_index on job_info(job_index)";
                        fbCommand.ExecuteNonQuery();
                        // Indexing the updated timestamp supports selecting or ordering job rows
                        // by the time they were written.
                        fbCommand.CommandText = "CREATE INDEX job_info_update_index on job_info(updated)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: ink_color", LogLevel.TRC);
                        // ink_color is the master list of inks. Its ink_id values are supplied
                        // explicitly rather than generated; the seed rows further down use 0
                        // through 9. The table has to exist before job_ink_usage,
                        // job_total_ink_usage, total_ink_consumption and
                        // total_flushing_consumption, because their ink_id foreign keys reference
                        // it.
                        fbCommand.CommandText = "CREATE TABLE ink_color (ink_id INTEGER, ink_color_name VARCHAR(32) NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (ink_id));";
                        fbCommand.ExecuteNonQuery();
                        // ink_color_name is not declared unique, so this index speeds lookups by
                        // name but does not stop two ids from sharing a name.
                        fbCommand.CommandText = "CREATE INDEX ink_color_name_index on ink_color(ink_color_name)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: job_ink_usage", LogLevel.TRC);
                        // job_ink_usage stores one row per device, job and ink. A row can only be
                        // inserted once both the matching job_info row, with the same
                        // serial_number and job_index, and the ink_color row exist. The inks are
                        // seeded later in this same method, which works because foreign keys are
                        // checked only when child rows are written and this table starts empty.
                        // Dot counts are BIGINT, so totals above the INTEGER limit of 2147483647
                        // still fit.
                        fbCommand.CommandText = "CREATE TABLE job_ink_usage (serial_number VARCHAR(32), job_index VARCHAR(8), ink_id INTEGER, s_dot_count BIGINT NOT NULL, m_dot_count BIGINT NOT NULL, l_dot_count BIGINT NOT NULL, ink_usage DOUBLE PRECISION NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, job_index, ink_id), FOREIGN KEY (serial_number, job_index) REFERENCES job_info(serial_number, job_index), FOREIGN KEY (ink_id) REFERENCES ink_color(ink_id));";
                        fbCommand.ExecuteNonQuery();
                        // As with job_info, this table's key starts with serial_number, so this
                        // separate index serves filters and joins on job_index alone.
                        fbCommand.CommandText = "CREATE INDEX job_ink_usage_jobindex_index on job_ink_usage(job_index)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: job_total_ink_usage", LogLevel.TRC);
                        // job_total_ink_usage has exactly the same columns, key and foreign keys
                        // as job_ink_usage. Any row valid in one is valid in the other, and the
                        // same parent rows must exist before either can be filled. The two tables
                        // differ only in name and in the name of their job_index index.
                        fbCommand.CommandText = "CREATE TABLE job_total_ink_usage (serial_number VARCHAR(32), job_index VARCHAR(8), ink_id INTEGER, s_dot_count BIGINT NOT NULL, m_dot_count BIGINT NOT NULL, l_dot_count BIGINT NOT NULL, ink_usage DOUBLE PRECISION NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, job_index, ink_id), FOREIGN KEY (serial_number, job_index) REFERENCES job_info(serial_number, job_index), FOREIGN KEY (ink_id) REFERENCES ink_color(ink_id));";
                        fbCommand.ExecuteNonQuery();
                        // Index names share one namespace across the database, so this index needs
                        // a name distinct from the one on job_ink_usage even though it covers the
                        // same column.
                        fbCommand.CommandText = "CREATE INDEX job_tlink_usage_jobindex_index on job_total_ink_usage(job_index)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: job_group", LogLevel.TRC);
                        // job_group links jobs into groups per device. Its foreign key ties
                        // serial_number plus job_group_index to job_info's serial_number plus
                        // job_index, so the group id must itself be an existing job of that
                        // device. The job_index column of a member row has no foreign key, so
                        // member ids are not checked against job_info. The three-column key stops
                        // the same member from being listed twice in one group.
                        fbCommand.CommandText = "CREATE TABLE job_group (serial_number VARCHAR(32), job_group_index VARCHAR(8), job_index VARCHAR(8), updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, job_group_index, job_index), FOREIGN KEY (serial_number, job_group_index) REFERENCES job_info(serial_number, job_index));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: maintenance_info", LogLevel.TRC);
                        // serial_number alone is the key, so maintenance_info holds at most one
                        // row per device, and later writes for that device must update the row
                        // rather than add another. The lowercase int type is INTEGER.
                        // firmware_update_info, spare_parts_info and head_cleaning_info all point
                        // their foreign keys here, not at device_specific_data, so they need a
                        // maintenance row, not merely a device row.
                        fbCommand.CommandText = "CREATE TABLE maintenance_info (serial_number VARCHAR(32), main_firmware_version VARCHAR(32) NOT NULL, head_max_temperature int  NOT NULL,head_min_temperature int  NOT NULL,times_last_7days int  NOT NULL,times_last_30days int  NOT NULL,total_maintenance_times int  NOT NULL,updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number), FOREIGN KEY (serial_number) REFERENCES device_specific_data(serial_number));";
                        fbCommand.ExecuteNonQuery();

                        //fw_update info
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: firmware_update_info", LogLevel.TRC);
                        // firmware_update_info keeps a history, keyed by serial_number,
                        // component_name and firmware_update_datetime, so it holds one row per
                        // component per update time. Its foreign key goes to maintenance_info, so
                        // the device's maintenance row has to be written first or the insert
                        // fails. updated_version allows 64 characters, twice the width of the key
                        // columns.
                        fbCommand.CommandText = "CREATE TABLE firmware_update_info (serial_number VARCHAR(32), component_name VARCHAR(32), firmware_update_datetime VARCHAR(32), updated_version VARCHAR(64) NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, component_name, firmware_update_datetime),FOREIGN KEY (serial_number) REFERENCES maintenance_info(serial_number));";
                        fbCommand.ExecuteNonQuery();
                        // This descending index lets queries that want the newest entries first,
                        // or the highest value, read from the top of the index instead of sorting.
                        // Being on a text column, it orders by characters.
                        fbCommand.CommandText = "CREATE DESC INDEX fw_datetime_index on firmware_update_info(firmware_update_datetime)";
                        fbCommand.ExecuteNonQuery();
                        // An ascending index on the updated timestamp serves range filters on when
                        // firmware rows were written.
                        fbCommand.CommandText = "CREATE INDEX fw_update_index on firmware_update_info(updated)";
                        fbCommand.ExecuteNonQuery();

                        //maintenance spare_parts_info
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: spare_parts_info", LogLevel.TRC);
                        // spare_parts_info is keyed by relate_component_parts plus
                        // changed_datetime, and serial_number is not part of that key. Two rows
                        // with the same component text and change time share one key even when
                        // their serial numbers differ, and the second insert fails. serial_number
                        // is still NOT NULL and must already exist in maintenance_info. At 128
                        // characters, relate_component_parts is the widest key column in the
                        // schema.
                        fbCommand.CommandText = "CREATE TABLE spare_parts_info (spare_parts_id VARCHAR(8), changed_datetime VARCHAR(32), dedicated_id VARCHAR(32), serial_number VARCHAR(32) NOT NULL, relate_component_parts VARCHAR(128) NOT NULL, recommended_exchange FLOAT NOT NULL, exchange_value_unit VARCHAR(32), reason VARCHAR(16), counter_value FLOAT, counter_unit VARCHAR(32), updated TIMESTAMP NOT NULL, PRIMARY KEY (relate_component_parts, changed_datetime),FOREIGN KEY (serial_number) REFERENCES maintenance_info(serial_number));";
                        fbCommand.ExecuteNonQuery();
                        // The descending order on changed_datetime lets a newest-first list of
                        // part changes be read straight off the index.
                        fbCommand.CommandText = "CREATE DESC INDEX sparts_datetime_index on spare_parts_info(changed_datetime)";
                        fbCommand.ExecuteNonQuery();
                        // This updated index is descending, unlike the ascending updated indexes
                        // on the job and status tables.
                        fbCommand.CommandText = "CREATE DESC INDEX sparts_update_index on spare_parts_info(updated)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: head_cleaning_info", LogLevel.TRC);
                        // head_cleaning_info records one row per cleaning event. Its integer id
                        // key is set by the trigger created below on every insert, so callers need
                        // not supply it. serial_number must already exist in maintenance_info, and
                        // datetime is NOT NULL text.
                        fbCommand.CommandText = "CREATE TABLE head_cleaning_info (id INTEGER,serial_number VARCHAR(32) NOT NULL, datetime VARCHAR(32) NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (id),FOREIGN KEY (serial_number) REFERENCES maintenance_info(serial_number));";
                        fbCommand.ExecuteNonQuery();
                        // The descending order on the event's text datetime gives newest-first
                        // reads; as text it sorts by characters.
                        fbCommand.CommandText = "CREATE DESC INDEX cleaning_datetime_index on head_cleaning_info(datetime)";
                        fbCommand.ExecuteNonQuery();
                        // A second descending index, on the updated timestamp.
                        fbCommand.CommandText = "CREATE DESC INDEX cleaning_update_index on head_cleaning_info(updated)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create Trigger: TGR_HEADCLEANINGE_INFO_ID", LogLevel.TRC);
                        // The generator must exist before the trigger, because the trigger body
                        // calls GEN_ID on it and that name is resolved when the trigger is
                        // created.
                        fbCommand.CommandText = "CREATE GENERATOR gen_headcleaning_id;";
                        fbCommand.ExecuteNonQuery();
                        // With the generator set to 0, the first GEN_ID(gen_headcleaning_id, 1)
                        // returns 1, the next 2, and so on. Generator increments are not undone by
                        // a transaction rollback, so an insert that fails still uses up a number,
                        // and ids can have gaps.
                        fbCommand.CommandText = "SET GENERATOR gen_headcleaning_id TO 0;";
                        fbCommand.ExecuteNonQuery();
                        // Before each insert into head_cleaning_info, this trigger sets NEW.id to
                        // the next generator value unconditionally, so any id a caller passes is
                        // overwritten. Inserted ids stay distinct as long as the generator is not
                        // set back. POSITION 0 places the trigger first among the table's BEFORE
                        // INSERT triggers.
                        fbCommand.CommandText = "CREATE TRIGGER TGR_HEADCLEANINGE_INFO_ID FOR head_cleaning_info ACTIVE BEFORE INSERT POSITION 0 AS BEGIN NEW.id = GEN_ID(gen_headcleaning_id, 1);END;";
                        fbCommand.ExecuteNonQuery();

                        // temperature_history is keyed by its updated timestamp alone, not by
                        // device. Two readings written with the same timestamp conflict even when
                        // their serial numbers differ, so each reading needs a distinct time.
                        // Every reading also needs its serial_number present in
                        // device_specific_data.
                        fbCommand.CommandText = "CREATE TABLE temperature_history (updated TIMESTAMP,serial_number VARCHAR(32) NOT NULL, head_temperature int NOT NULL, PRIMARY KEY (updated),FOREIGN KEY (serial_number) REFERENCES device_specific_data(serial_number));";
                        fbCommand.ExecuteNonQuery();
                        // The primary key on updated already gives an ascending index; this extra
                        // descending one serves newest-first reads, such as the latest reading.
                        fbCommand.CommandText = "CREATE DESC INDEX temp_history_update_index on temperature_history(updated)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: usage_info", LogLevel.TRC);
                        // usage_info holds one row per device, keyed by serial_number alone, with
                        // a foreign key to device_specific_data. Besides the key, only
                        // media_info_update_count and updated are NOT NULL, and updated defaults
                        // to the current timestamp, so an insert may leave it out. All other
                        // counters and text fields accept null, so a partial snapshot can be
                        // stored. The device's usage_info row must exist before any of its
                        // total_ink_consumption or total_flushing_consumption rows.
                        fbCommand.CommandText = "CREATE TABLE usage_info (serial_number VARCHAR(32), os_name_controller_pc VARCHAR(64), hdd_free_capacity int, first_boot_datetime VARCHAR(32), boot_datatime VARCHAR(32), selected_language VARCHAR(32), last_printed_datetime VARCHAR(32), first_printed_datetime VARCHAR(32), total_energized_time INTEGER, total_tp_image_printing FLOAT, total_print_time VARCHAR(8), total_printed_area_m2 FLOAT, total_printed_white FLOAT, total_printed_varnish FLOAT, total_printed_last_30days FLOAT, total_printed_last_60days FLOAT, boot_count INTEGER, total_cr_passes INTEGER, total_cr_distance INTEGER, total_gantry_distance INTEGER, media_info_update_count INTEGER NOT NULL, updated TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, PRIMARY KEY (serial_number), FOREIGN KEY (serial_number) REFERENCES device_specific_data(serial_number));";
                        fbCommand.ExecuteNonQuery();
                        // InsertOrUpdateForSystem(usage_info) restarts this sequence at the stored media counter.
                        fbCommand.CommandText = "CREATE SEQUENCE seq_media_set_counter;";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: total_ink_consumption", LogLevel.TRC);
                        // total_ink_consumption keeps one running total per device and ink, keyed
                        // by serial_number plus ink_id. Unlike the per-job tables, it references
                        // usage_info rather than device_specific_data, so the device's usage_info
                        // row has to be written first. ink_id must be one of the ink_color ids.
                        fbCommand.CommandText = "CREATE TABLE total_ink_consumption (serial_number VARCHAR(32), ink_id INTEGER, s_dot_count BIGINT NOT NULL, m_dot_count BIGINT NOT NULL, l_dot_count BIGINT NOT NULL, ink_usage DOUBLE PRECISION NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, ink_id), FOREIGN KEY (serial_number) REFERENCES usage_info(serial_number), FOREIGN KEY (ink_id) REFERENCES ink_color(ink_id));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: total_flushing_consumption", LogLevel.TRC);
                        // total_flushing_consumption matches total_ink_consumption column for
                        // column, with the same key and foreign keys, so it needs the same parent
                        // rows before it can be filled.
                        fbCommand.CommandText = "CREATE TABLE total_flushing_consumption (serial_number VARCHAR(32), ink_id INTEGER, s_dot_count BIGINT NOT NULL, m_dot_count BIGINT NOT NULL, l_dot_count BIGINT NOT NULL, ink_usage DOUBLE PRECISION NOT NULL, updated TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, ink_id), FOREIGN KEY (serial_number) REFERENCES usage_info(serial_number), FOREIGN KEY (ink_id) REFERENCES ink_color(ink_id));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: media_setting_info", LogLevel.TRC);
                        // media_setting_info stores one setting text per device and media id.
                        // Because the key is serial_number plus media_id, writing the same media
                        // id again for a device has to be an update. media_setting is limited to
                        // 64 characters, and updated defaults to the current timestamp.
                        fbCommand.CommandText = "CREATE TABLE media_setting_info (serial_number VARCHAR(32), media_id VARCHAR(32), media_setting VARCHAR(64) NOT NULL,updated TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, PRIMARY KEY (serial_number, media_id), FOREIGN KEY (serial_number) REFERENCES device_specific_data(serial_number));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: snmp_system_info", LogLevel.TRC);
                        // snmp_system_info is a key/value store: system_key holds up to 32
                        // characters, system_value is a text BLOB of any length, and updated
                        // defaults to the current time. It has no foreign keys, so it can be
                        // seeded at the end of this method without regard to device data.
                        fbCommand.CommandText = "CREATE TABLE snmp_system_info (system_key VARCHAR(32), system_value BLOB SUB_TYPE 1, updated TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, PRIMARY KEY (system_key));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: db_system_info", LogLevel.TRC);
                        // db_system_info has the same key/value shape as snmp_system_info but is a
                        // separate table, so keys in the two tables never clash.
                        fbCommand.CommandText = "CREATE TABLE db_system_info (system_key VARCHAR(32), system_value BLOB SUB_TYPE 1, updated TIMESTAMP DEFAULT CURRENT_TIMESTAMP NOT NULL, PRIMARY KEY (system_key));";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: delete_data_temp", LogLevel.TRC);
                        // delete_data_temp is a one-column list of ids with no primary key and no
                        // unique constraint, so the same id can appear more than once. Nothing
                        // references the table and it references nothing. Each id is up to 32
                        // characters, the same width as the serial_number columns.
                        fbCommand.CommandText = "CREATE TABLE delete_data_temp (id varchar(32) NOT NULL);";
                        fbCommand.ExecuteNonQuery();
                        // The descending index speeds lookups and joins against the listed ids,
                        // but does not make them unique.
                        fbCommand.CommandText = "CREATE DESC INDEX del_data_id_index on delete_data_temp(id)";
                        fbCommand.ExecuteNonQuery();

                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Create: delete_data_temp", LogLevel.TRC);
                        // delete_data_temp_sub has the same single column and no key. It is a
                        // second, independent id list that can be filled and cleared separately
                        // from delete_data_temp.
                        fbCommand.CommandText = "CREATE TABLE delete_data_temp_sub (id varchar(32) NOT NULL);";
                        fbCommand.ExecuteNonQuery();
                        // Its index needs a name distinct from the first table's, since index
                        // names are shared across the database.
                        fbCommand.CommandText = "CREATE DESC INDEX del_data_id_index_sub on delete_data_temp_sub(id)";
                        fbCommand.ExecuteNonQuery();

                        //insert master data. 
                        DateTime dt = DateTime.Now;
                        //ink_color master insert
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Insert master: ink_color", LogLevel.TRC);
                        // dt is read once before the seed block, so every ink_color and
                        // status_convert row in this run gets the same updated value. It is local
                        // time from DateTime.Now, written with the pattern yyyy-MM-dd
                        // HH:mm:ss.fff; a time of 9:05:03.7 in the morning becomes 09:05:03.700.
                        // Firebird converts the quoted text into the TIMESTAMP column. UPDATE OR
                        // INSERT matches on the primary key, here ink_id, so writing an existing
                        // id updates its name and time instead of raising a duplicate-key error.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (0,'Cyan', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The inks take consecutive ids, one statement each. These are the only
                        // ids the ink usage and consumption tables can use, because their ink_id
                        // foreign keys point at this table.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (1,'Magenta', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (2,'Yellow', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (3,'Black', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (4,'Light Cyan', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (5,'Light Magenta', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (6,'Gray', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (7,'Red', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (8,'White', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The last ink takes id 9. No generator supplies ink ids, so adding an ink
                        // means choosing an unused id and writing its row explicitly.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO ink_color (ink_id, ink_color_name, updated) VALUES (9,'Varnish', '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();

                        //status_convert master insert
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Insert master: status_convert", LogLevel.TRC);
                        // status_convert rows are seeded the same way. Each statement lists all
                        // seventeen columns in the same order, so values line up by position, with
                        // imgw_error_code first and updated last. UPDATE OR INSERT matches on
                        // imgw_error_code, so a key repeated later in the block would quietly
                        // replace the earlier values rather than fail. The SQL hex literals 0x00,
                        // 0x02 and 0x04 are simply the integers 0, 2 and 4 in these INTEGER
                        // columns. This row leaves every alert_* field null and sets is_offline to
                        // 0.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('0',0x04,null,null,2,3,0x00,null,null,null,null,null,null,null,null,0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // Key '1' differs from key '0' only in d4_status_code (0x02 instead of
                        // 0x04) and printer_status (4 instead of 3). Both keys are one character
                        // long, unlike the six-character codes that follow.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('1',0x02,null,null,2,4,0x00,null,null,null,null,null,null,null,null,0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // From here on, the rows use six-character codes grouped by prefix. Every
                        // row of this 0100 run carries identical values: d4_status_code 0,
                        // d4_error_code 0, no warning code, device_status 5, printer_status 1 and
                        // printer_error_state 0. The alert fields are severity 3, training 4,
                        // group 1, group index -1, location and time 'NA', and code 1. The
                        // description text holds the tokens #ERROR_CODE# and #DETAIL#, which this
                        // method stores as written.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010000',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010001',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010002',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010003',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010004',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010005',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010006',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010007',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010008',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010009',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010010',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010011',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010012',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The run skips 010013, so that code has no row and a lookup for it finds
                        // nothing here. Gaps like this recur throughout the block, so a row cannot
                        // be inferred from its neighbours.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010014',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010015',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010016',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010017',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010018',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010019',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010020',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010021',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('010022',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The 0110 run starts here. Its rows keep the 0100 values, except that
                        // many of them, this one included, set printer_error_state to 1 and
                        // alert_training to 5. Others in the run keep 0 and 4, so each row has to
                        // be read on its own.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011000',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011001',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011002',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011003',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011004',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // After 011004 the keys jump to 011010, so 011005 through 011009 have no
                        // rows; 011011 is missing as well.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011010',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011012',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 011013 keeps printer_error_state 0 and alert_training 4, unlike 011012
                        // before it and 011022 after it.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011013',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011022',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011023',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011024',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011025',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011026',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011027',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011028',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011029',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011030',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011032',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011033',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011034',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011035',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011036',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011037',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011038',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011039',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011040',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011041',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011042',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011043',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011044',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011045',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 011046 has no row; the keys go straight from 011045 to 011047.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011047',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011048',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011049',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011050',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011051',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011052',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011053',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 011054 has no row. From 011055 through 011093, every row uses
                        // printer_error_state 0 and alert_training 4.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011055',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011056',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011057',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011058',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011059',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011060',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011061',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011062',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011063',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011064',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011065',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011066',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011067',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011068',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011069',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011070',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011071',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011072',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011073',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011074',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011075',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011076',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011077',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The keys jump from 011077 to 011081, so 011078 to 011080 have no rows.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011081',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011082',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011083',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011084',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011085',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011086',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011087',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011088',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011089',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011090',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011091',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011092',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011093',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 011094 and 011095 go back to printer_error_state 1 with alert_training
                        // 5.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011094',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('011095',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The 0120 run begins. 012002 and 012004 are absent, and 012005 is the
                        // only row in this run with printer_error_state 1.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012000',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012001',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012003',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012005',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012006',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 012007 and 012008 set device_status and printer_status to 3 instead of 5
                        // and 1, while their alert fields stay as in the 0100 run.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012007',0x00,0x00,null,3,3,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012008',0x00,0x00,null,3,3,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 012009 has a different shape: d4_status_code is 0x04, d4_error_code is
                        // null and d4_warning_code holds 80. Its alert fields are severity 4,
                        // training 3, group 11 and code 1105. Rows of this shape fill
                        // d4_warning_code and leave d4_error_code null, the reverse of the rows
                        // with d4_status_code 0.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012009',0x04,null,80,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012010',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The 0125 run starts with the 0100-style values; 012508 and 012509 then
                        // switch to printer_error_state 1 and alert_training 5.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012500',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012501',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012502',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012503',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012504',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012505',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012506',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012507',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012508',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012509',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 012510 through 012519 all follow the 012009 shape and differ only in
                        // d4_warning_code, which starts at 16 here.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012510',0x04,null,16,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012511',0x04,null,17,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012512',0x04,null,18,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012513',0x04,null,19,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012514',0x04,null,20,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012515',0x04,null,21,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The warning codes are not strictly in key order: 012516 carries 23 and
                        // 012517 carries 22. When editing, take each value from its own row, not
                        // from the sequence.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012516',0x04,null,23,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012517',0x04,null,22,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012518',0x04,null,24,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012519',0x04,null,25,3,3,0x00,4,3,11,-1,'NA',1105,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 012520 to 012523 return to d4_status_code 0, with printer_error_state 1
                        // and alert_training 5.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012520',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012521',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012522',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012523',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // Keys 012524 through 012541 have no rows. 012542 to 012546 keep
                        // printer_error_state 1, and 012547 and 012548 go back to 0.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012542',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012543',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012544',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012545',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012546',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012547',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('012548',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The 0130 run starts. Within it, printer_error_state switches between 0
                        // and 1 from row to row, with alert_training 4 or 5 to match, so no simple
                        // range rule describes the run.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013000',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013001',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013002',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013003',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013004',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013005',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013006',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013007',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013008',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013009',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013010',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013011',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013012',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013013',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 013014 and 013017 are absent; so are 013022, 013023, 013040, 013042,
                        // 013043 and 013045 further down.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013015',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013016',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013018',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013019',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013020',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013021',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013024',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013025',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013026',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013027',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013028',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013029',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013030',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013031',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013032',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013033',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013034',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013035',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013036',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013037',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013038',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013039',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013041',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013044',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013046',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013047',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013048',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013049',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013050',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013051',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013052',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013053',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013054',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013055',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013056',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013057',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013058',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013059',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013060',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013061',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013062',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013063',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013064',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013065',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013066',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013067',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013068',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013069',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013070',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013071',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013072',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013073',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013074',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013075',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // 013076 and 013078 use 1 and 5, while 013077 between them uses 0 and 4,
                        // the last alternation of the run.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013076',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013077',0x00,0x00,null,5,1,0x00,3,4,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('013078',0x00,0x00,null,5,1,1,3,5,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The 0030 rows share their own set of values: d4_status_code 0x04, both
                        // d4 error and warning codes null, device_status and printer_status 3, and
                        // printer_error_state 0. Their alert fields are severity 4, training 3,
                        // group 1 and code 1. Keys 003000 through 003023 are contiguous,
                        // twenty-four rows in all.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003000',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003001',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003002',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003003',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003004',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003005',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003006',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003007',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003008',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003009',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003010',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003011',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003012',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003013',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003014',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003015',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003016',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003017',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003018',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003019',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003020',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003021',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003022',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003023',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // The keys jump to 003502, so 003500 and 003501 have no rows. 003502
                        // through 003509 reuse the exact values of the 0030 run.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003502',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003503',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003504',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003505',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003506',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003507',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003508',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('003509',0x04,null,null,3,3,0x00,4,3,1,-1,'NA',1,'#ERROR_CODE#, #DETAIL#','NA',0, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();
                        // '-99999' is the only key in this block with is_offline set to 1, and,
                        // like keys '0' and '1', it leaves every alert_* field null. The leading
                        // minus sign is part of the six-character text key, so a lookup has to
                        // pass exactly that string.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO status_convert (imgw_error_code, d4_status_code, d4_error_code, d4_warning_code, device_status, printer_status, printer_error_state, alert_severity, alert_training, alert_group, alert_group_index, alert_location, alert_code, alert_description, alert_time, is_offline, updated) VALUES ('-99999',0x04,null,null,2,3,0x00,null,null,null,null,null,null,null,null,1, '" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                        fbCommand.ExecuteNonQuery();

                        // insert snmp_system parameter
                        LogManager.OutputLogI(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "- Insert value: snmp_system_info", LogLevel.TRC);
                        // These rows name only system_key and system_value. On insert, updated
                        // takes its column default of CURRENT_TIMESTAMP. On a rerun that matches
                        // an existing key, UPDATE OR INSERT updates only the named columns, so
                        // updated keeps its earlier value.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO snmp_system_info (system_key, system_value) VALUES ('community1','public')";
                        fbCommand.ExecuteNonQuery();
                        fbCommand.CommandText = "UPDATE OR INSERT INTO snmp_system_info (system_key, system_value) VALUES ('community2','mivolix')";
                        fbCommand.ExecuteNonQuery();
                        // The value goes into a text BLOB column, so readers get it back as blob
                        // text rather than as a VARCHAR.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO snmp_system_info (system_key, system_value) VALUES ('device_id','SC-V7000 Series')";
                        fbCommand.ExecuteNonQuery();
                        // The schema version row goes into db_system_info, not snmp_system_info,
                        // under the key 'DB Version'. A later value written with the same UPDATE
                        // OR INSERT form replaces this one in place.
                        fbCommand.CommandText = "UPDATE OR INSERT INTO db_system_info (system_key, system_value) VALUES ('DB Version','1.2.0.0')";
                        fbCommand.ExecuteNonQuery();

                    } catch (Exception ex) {
                        // Only the exception message is logged, through OutputLogF at
                        // LogLevel.TRC, and then the method returns ERROR_TABLE_CREATE. The
                        // exception is not rethrown, so callers see only the int code. Any step
                        // can end up here, and the trace lines already written show which block
                        // was reached.
                        LogManager.OutputLogF(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message, LogLevel.TRC);
                        return ERROR_TABLE_CREATE;
                    } finally {
                        // Close runs in finally, after a successful last statement and also after
                        // the catch has chosen to return ERROR_TABLE_CREATE, before that value
                        // reaches the caller. The enclosing using block then disposes the
                        // connection as well.
                        connection.Close();
                    }
                }
            }

            // SUCCESS is returned only when every statement in the try block ran without throwing.
            // The early ERROR_BEFORE_INIT return and the catch path both leave before this line.
            return SUCCESS;
        }
    }
}
