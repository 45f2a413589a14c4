/*
 * Maps a table enum member to a newly built format object that knows that table's columns. Each
 * call constructs a fresh instance, so every caller gets its own column definitions and nothing is
 * cached or shared between calls. The class has no access modifier and is therefore internal to
 * its assembly.
 */
namespace Gateway.DB
{
    /// <summary>
    /// テーブルを管理する DBDataFormatを選択するクラス。
    /// </summary>
    static class DBDataFormatSelector
    {
        /// <summary>
        /// 指定したテーブルに対応する DBDataFormat を返す。
        /// </summary>
        /// <param name="gatewayTable">テーブル</param>
        /// <returns>DBDataFormat</returns>
        public static DBDataFormat GetDbDataFormatObject(GatewayTable gatewayTable)
        {
            // This stays null for any member without a case: undefine, snmp_system_info,
            // db_system_info, and any integer cast to GatewayTable outside the defined members.
            // Callers must handle a null result.
            DBDataFormat dBDataFormat = null;

            // The cases follow neither enum order nor one naming rule: media_setting_info maps to
            // DBDataFormatSettingInfo, firmware_update_info to DBDataFormatFWUpdateInfo, and
            // total_flushing_consumption to DBDataFormatTotalFlushingInkConsumption. A new table
            // needs both an enum member and a case here.
            switch (gatewayTable)
            {
                case GatewayTable.device_specific_data:
                    dBDataFormat = new DBDataFormatDeviceSpecific();
                    break;

                case GatewayTable.status_info:
                    dBDataFormat = new DBDataFormatStatusInfo();
                    break;

                case GatewayTable.status_message_info:
                    dBDataFormat = new DBDataFormatStatusMessageInfo();
                    break;

                case GatewayTable.job_info:
                    dBDataFormat = new DBDataFormatJobInfo();
                    break;
                case GatewayTable.job_group:
                    dBDataFormat = new DBDataFormatJobGroup();
                    break;

                case GatewayTable.job_ink_usage:
                    dBDataFormat = new DBDataFormatJobInkUsage();
                    break;

                case GatewayTable.job_total_ink_usage:
                    dBDataFormat = new DBDataFormatJobTotalInkUsage();
                    break;

                case GatewayTable.maintenance_info:
                    dBDataFormat = new DBDataFormatMaintenanceInfo();
                    break;

                case GatewayTable.firmware_update_info:
                    dBDataFormat = new DBDataFormatFWUpdateInfo();
                    break;

                case GatewayTable.spare_parts_info:
                    dBDataFormat = new DBDataFormatSparePartsInfo();
                    break;

                case GatewayTable.head_cleaning_info:
                    dBDataFormat = new DBDataFormatHeadCleaningInfo();
                    break;

                case GatewayTable.usage_info:
                    dBDataFormat = new DBDataFormatUsageInfo();
                    break;

                case GatewayTable.total_ink_consumption:
                    dBDataFormat = new DBDataFormatTotalInkConsumption();
                    break;

                case GatewayTable.total_flushing_consumption:
                    dBDataFormat = new DBDataFormatTotalFlushingInkConsumption();
                    break;

                case GatewayTable.temperature_history:
                    dBDataFormat = new DBDataFormatTemperatureHistory();
                    break;

                case GatewayTable.media_setting_info:
                    dBDataFormat = new DBDataFormatSettingInfo();
                    break;

                case GatewayTable.ink_color:
                    dBDataFormat = new DBDataFormatInkColor();
                    break;

                case GatewayTable.status_convert:
                    dBDataFormat = new DBDataFormatStatusConvert();
                    break;
            }

            return dBDataFormat;
        }
    }
}
