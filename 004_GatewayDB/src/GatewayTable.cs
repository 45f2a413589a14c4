/*
 * Names the gateway tables by lower-case identifiers. Members take implicit numbers from their
 * order, with undefine as 0, the default for a field of this type, which SelectCondition's
 * parameterless constructor also sets explicitly.
 */
namespace Gateway.DB
{
    /// <summary>
    /// TableName
    /// </summary>
    public enum GatewayTable
    {
        /// <summary>
        /// not found
        /// </summary>
        undefine,
        device_specific_data,
        status_info,
        status_message_info,
        job_info,
        job_ink_usage,
        job_total_ink_usage,
        job_group,
        maintenance_info,
        firmware_update_info,
        spare_parts_info,
        head_cleaning_info,
        temperature_history,
        usage_info,
        total_ink_consumption,
        total_flushing_consumption,
        ink_color,
        status_convert,
        media_setting_info,
        snmp_system_info,
        db_system_info,
    }
}
