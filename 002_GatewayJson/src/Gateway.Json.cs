/*
 * Turns a gateway JSON document into a tree of typed objects with Newtonsoft.Json, checks that the
 * three device identity strings are present, and optionally dumps the result. Parse first clears
 * state, then stores the raw text, deserializes it, validates it and dumps it, returning 0 or one
 * of two negative warning codes. The two private fields are shared state: Parse fills them, Clear
 * resets them, and the getters and explicit casts read whatever the last Parse left behind. Parse
 * must succeed in deserializing before any cast is used, or the cast dereferences null and throws
 * NullReferenceException.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Gateway.Log;
using Newtonsoft.Json;

namespace Gateway.Json
{
	public class JsonAnalyzer
	{
		/// <summary>
		/// Return codes of Parse: zero means the text deserialized and passed validation, and
		/// negative values are warnings.
		/// </summary>
		public static readonly Int32 SUCCESS = 0;

		/// <summary>
		/// Returned when DeserializeObject throws, for example on malformed JSON or a number too
		/// large for an Int32 property; the stored structure is then null.
		/// </summary>
		public static readonly Int32 WARNING_JSON_PARSE = -100;
		/// <summary>
		/// Returned when the text deserialized but CheckValidGatewayJson rejected it. The JSON
		/// literal null deserializes to a null object and lands here too.
		/// </summary>
		public static readonly Int32 WARNING_INVALID_GATEWAY_JSON_DATA = -101;


		/// <summary>
		/// Raw text from the most recent Parse call. It is stored before deserialization, so it
		/// stays readable even when Parse returns a warning.
		/// </summary>
		private String _jsonOriginalData = null;
		/// <summary>
		/// Deserialized tree from the most recent Parse call. It stays null when deserialization
		/// throws, but it keeps the object after a validation failure.
		/// </summary>
		private GatewayJsonStruct _gatewayJsonStruct = null;


		
		/// <summary>
		/// 【Define Casting Operator】CDeviceSpecificData型への明示的キャスト
		/// </summary>
		public static explicit operator CDeviceSpecificData(JsonAnalyzer obj)
		{
			// Every cast reads the structure from the last Parse. If obj is null, or no Parse has
			// deserialized anything, this dereference throws NullReferenceException.
			return obj.GetJsonStructData().DeviceSpecificData;
		}
		/// <summary>
		/// 【Define Casting Operator】CStatusInfo型への明示的キャスト
		/// </summary>
		public static explicit operator CStatusInfo(JsonAnalyzer obj)
		{
			// Yields null when the JSON had no StatusInfo key, because sections without a default
			// are left unset.
			return obj.GetJsonStructData().StatusInfo;
		}
		/// <summary>
		/// 【Define Casting Operator】CJobInfo型への明示的キャスト
		/// </summary>
		public static explicit operator CJobInfo(JsonAnalyzer obj)
		{
			// Like the other casts, this yields null when the JobInfo key is absent.
			return obj.GetJsonStructData().JobInfo;
		}
		/// <summary>
		/// 【Define Casting Operator】CMaintenanceInfo型への明示的キャスト
		/// </summary>
		public static explicit operator CMaintenanceInfo(JsonAnalyzer obj)
		{
			// Like the other casts, this yields null when the MaintenanceInfo key is absent.
			return obj.GetJsonStructData().MaintenanceInfo;
		}
		/// <summary>
		/// 【Define Casting Operator】CUsageInfo型への明示的キャスト
		/// </summary>
		public static explicit operator CUsageInfo(JsonAnalyzer obj)
		{
			// Like the other casts, this yields null when the UsageInfo key is absent.
			return obj.GetJsonStructData().UsageInfo;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		public JsonAnalyzer()
		{
			// Routes construction through the same reset that Parse uses, so a new instance and a
			// cleared one start out identical.
			Clear();
		}

		/// <summary>
		/// 【Public Method】全データを初期化する
		/// </summary>
		public void Clear()
		{
			// Resetting both fields together keeps the raw text and the typed tree from coming
			// from different Parse calls.
			_jsonOriginalData = null;
			_gatewayJsonStruct = null;
		}

		/// <summary>
		/// 【Public Method】JSON原文を取得する
		/// </summary>
		public String GetJsonOriginalData()
		{
			return _jsonOriginalData;
		}

		/// <summary>
		/// 【Public Method】Gatewayが自身で参照する調査用 情報構成体データを取得する
		/// </summary>
		public GatewayJsonStruct GetJsonStructData()
		{
			return _gatewayJsonStruct;
		}


		/// <summary>
		/// 【Public Methodr】Json Dataをパースする
		/// </summary>
		public Int32 Parse(String json, bool dumpOutput)
		{
			// Clear json data.
			Clear();
			// The raw text is saved before parsing is attempted, so a caller can still fetch and
			// log the input after a parse warning.
			_jsonOriginalData = json;

			// Convert json data to GatewayJsonStruct object.
			try
			{
				// Unknown JSON keys are skipped instead of raising an error. Keys that are missing
				// leave reference members null, while members marked with Populate receive their
				// DefaultValue, or null when no DefaultValue is given.
				_gatewayJsonStruct = JsonConvert.DeserializeObject<GatewayJsonStruct>(json, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
			}
			catch (Exception e)
			{
				// The log source is the class's full name plus ".Parse", and the message is the
				// exception text. The assignment never completed, so the structure field is still
				// null from Clear.
				LogManager.OutputLogW(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.WARN);
				return WARNING_JSON_PARSE;
			}


			// Validate json data.
			if (CheckValidGatewayJson() == false)
			{
				// The rejected structure is not cleared, so GetJsonStructData and the casts still
				// return it after this warning.
				return WARNING_INVALID_GATEWAY_JSON_DATA;
			}


			// Dump output.
			if (dumpOutput)
			{
				// Serializes the typed object rather than the raw text. The dump therefore drops
				// unknown keys and shows the filled-in defaults; for example, a missing Head1
				// appears as -280.
				Gateway.Log.Dump.JsonFile("Dump_", JsonConvert.SerializeObject(_gatewayJsonStruct));
			}

			// Return.
			return SUCCESS;
		}


		/// <summary>
		/// Judge gateweay json valid.
		/// </summary>
		private Boolean CheckValidGatewayJson()
		{
			// Check null.
			if ((_gatewayJsonStruct == null) || (_gatewayJsonStruct.DeviceSpecificData == null))
			{
				// The checks run in a fixed order: root and section, then Manufacturer, ModelName
				// and SerialNumber. The first failure logs one message and returns, so a document
				// missing several keys reports only the first one.
				LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "DeviceSpecificData is required.", LogLevel.WARN);
				return false;
			}


			// Check Manufacturer.
			if (String.IsNullOrEmpty(_gatewayJsonStruct.DeviceSpecificData.Manufacturer))
			{
				// IsNullOrEmpty treats "" the same as an absent key, so an empty Manufacturer
				// fails validation.
				LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Key of \"Manufacturer\" is required.", LogLevel.WARN);
				return false;
			}
			// Check ModelName.
			if (String.IsNullOrEmpty(_gatewayJsonStruct.DeviceSpecificData.ModelName))
			{
				LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Key of \"ModelName\" is required.", LogLevel.WARN);
				return false;
			}
			// Check SerialNumber.
			if (String.IsNullOrEmpty(_gatewayJsonStruct.DeviceSpecificData.SerialNumber))
			{
				LogManager.OutputLogE(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Key of \"SerialNumber\" is required.", LogLevel.WARN);
				return false;
			}

			// The other sections are optional and unchecked, so they may still be null after a
			// successful Parse.
			return true;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////


	[JsonObject("GatewayJsonStruct")]
	public class GatewayJsonStruct
	{
		/// <summary>
		/// Top-level shape of the gateway JSON; each property maps one top-level key to a section
		/// object.
		/// </summary>
		[JsonProperty("DeviceSpecificData")]
		public CDeviceSpecificData DeviceSpecificData { get; set; }
		[JsonProperty("StatusInfo")]
		public CStatusInfo StatusInfo { get; set; }
		[JsonProperty("JobInfo")]
		public CJobInfo JobInfo { get; set; }
		[JsonProperty("MaintenanceInfo")]
		public CMaintenanceInfo MaintenanceInfo { get; set; }
		[JsonProperty("UsageInfo")]
		public CUsageInfo UsageInfo { get; set; }
	}
	[JsonObject("CDeviceSpecificData")]
	public class CDeviceSpecificData
	{
		[JsonProperty("Manufacturer")]
		public String Manufacturer { get; set; }
		[JsonProperty("ModelName")]
		public String ModelName { get; set; }
		[JsonProperty("SerialNumber")]
		public String SerialNumber { get; set; }
	}
	[JsonObject("CStatusInfo")]
	public class CStatusInfo
	{
		[JsonProperty("OccurredDateTime")]
		public String OccurredDateTime { get; set; }
		[JsonProperty("HeadTemperature")]
		public CHeadTemperature HeadTemperature { get; set; }
		/// <summary>
		/// Populate without a DefaultValue attribute gives default(T), so a missing MainStatusInfo
		/// array is null rather than empty.
		/// </summary>
		[JsonProperty("MainStatusInfo", DefaultValueHandling = DefaultValueHandling.Populate)]
		public CMainStatusInfo[] MainStatusInfo { get; set; }
	}
	[JsonObject("CHeadTemperature")]
	public class CHeadTemperature
	{
		/// <summary>
		/// When the key is absent, each head gets -280 instead of 0, so a reported temperature of 0
		/// can be told apart from a missing one.
		/// </summary>
		[JsonProperty("Head1", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head1 { get; set; }
		[JsonProperty("Head2", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head2 { get; set; }
		[JsonProperty("Head3", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head3 { get; set; }
		[JsonProperty("Head4", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head4 { get; set; }
		[JsonProperty("Head5", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head5 { get; set; }
		[JsonProperty("Head6", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head6 { get; set; }
		[JsonProperty("Head7", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head7 { get; set; }
		[JsonProperty("Head8", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Head8 { get; set; }
	}
	[JsonObject("CMainStatusInfo")]
	public class CMainStatusInfo
	{
		[JsonProperty("StatusCode")]
		public String StatusCode { get; set; }
		[JsonProperty("StatusDetails")]
		public String StatusDetails { get; set; }
		[JsonProperty("Actions")]
		public String Actions { get; set; }
	}
	[JsonObject("CJobInfo")]
	public class CJobInfo
	{
		[JsonProperty("StartDateTime")]
		public String StartDateTime { get; set; }
		[JsonProperty("FinishDateTime")]
		public String FinishDateTime { get; set; }
		[JsonProperty("DocumentName")]
		public String DocumentName { get; set; }
		[JsonProperty("JobStatus")]
		public String JobStatus { get; set; }
		/// <summary>
		/// Numeric job fields use -1 when the key is absent, which keeps absent values distinct
		/// from reported zeros.
		/// </summary>
		[JsonProperty("PrintWidth", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double PrintWidth { get; set; }
		[JsonProperty("PrintHeight", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double PrintHeight { get; set; }
		[JsonProperty("HorizontalResolution", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 HorizontalResolution { get; set; }
		[JsonProperty("VerticalResolution", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 VerticalResolution { get; set; }
		[JsonProperty("JobIndex")]
		public String JobIndex { get; set; }
		/// <summary>
		/// Has no Populate setting, so a missing JobGroup is null.
		/// </summary>
		[JsonProperty("JobGroup")]
		public String[] JobGroup { get; set; }
		/// <summary>
		/// Both ink arrays come out null when their keys are absent, because no DefaultValue is
		/// given.
		/// </summary>
		[JsonProperty("JobInkUsage", DefaultValueHandling = DefaultValueHandling.Populate)]
		public CInkUsage[] JobInkUsage { get; set; }
		[JsonProperty("JobTotalInkUsage", DefaultValueHandling = DefaultValueHandling.Populate)]
		public CInkUsage[] JobTotalInkUsage { get; set; }
		[JsonProperty("PrintedArea", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double PrintedArea { get; set; }
		[JsonProperty("PrintCopyCount", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 PrintCopyCount { get; set; }
		[JsonProperty("PrintSpeed", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double PrintSpeed { get; set; }
		[JsonProperty("PrintingTime", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double PrintingTime { get; set; }
		/// <summary>
		/// These Int32 fields take -1 when absent, like the other numeric job fields.
		/// </summary>
		[JsonProperty("EclosionType", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 EclosionType { get; set; }
		[JsonProperty("EclosionMode", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 EclosionMode { get; set; }
		[JsonProperty("EclosionDotMode", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 EclosionDotMode { get; set; }
		[JsonProperty("PrintMode", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 PrintMode { get; set; }
	}
	[JsonObject("CInkUsage")]
	public class CInkUsage
	{
		/// <summary>
		/// Populate with no DefaultValue means a missing InkID is null, while the four numeric
		/// counts fall back to -1.
		/// </summary>
		[JsonProperty("InkID", DefaultValueHandling = DefaultValueHandling.Populate)]
		public String InkID { get; set; }
		[JsonProperty("SDotCount", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double SDotCount { get; set; }
		[JsonProperty("MDotCount", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double MDotCount { get; set; }
		[JsonProperty("LDotCount", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double LDotCount { get; set; }
		[JsonProperty("InkUsage", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double InkUsage { get; set; }
	}
	[JsonObject("CMaintenanceInfo")]
	public class CMaintenanceInfo
	{
		/// <summary>
		/// This is a separate min/max type from the per-head type under StatusInfo, even though
		/// both use the key HeadTemperature.
		/// </summary>
		[JsonProperty("HeadTemperature")]
		public CHeadTemperatureMinMax HeadTemperature { get; set; }
		[JsonProperty("HeadMaintenanceHistory")]
		public CHeadMaintenanceHistory HeadMaintenanceHistory { get; set; }
		[JsonProperty("MainFirmwareVersion")]
		public String MainFirmwareVersion { get; set; }
		/// <summary>
		/// The JSON key is VersionUpdateInfo, but the C# name is FirmwareUpdateInfo; matching uses
		/// the attribute string, not the property name.
		/// </summary>
		[JsonProperty("VersionUpdateInfo", DefaultValueHandling = DefaultValueHandling.Populate)]
		public CFirmwareUpdateInfo[] FirmwareUpdateInfo { get; set; }
		[JsonProperty("SparePartsInfo")]
		public CSparePartsInfo[] SparePartsInfo { get; set; }
		[JsonProperty("HeadCleaning")]
		public CHeadCleaning HeadCleaning { get; set; }
	}
	[JsonObject("CHeadTemperatureMinMax")]
	public class CHeadTemperatureMinMax
	{
		/// <summary>
		/// Max and Min default to -280 when absent, using the same marker as the per-head
		/// temperatures.
		/// </summary>
		[JsonProperty("Max", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Max { get; set; }
		[JsonProperty("Min", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-280)]
		public Int32 Min { get; set; }
	}
	[JsonObject("CHeadMaintenanceHistory")]
	public class CHeadMaintenanceHistory
	{
		/// <summary>
		/// All three counters take -1 when their keys are absent.
		/// </summary>
		[JsonProperty("TimesLast7days", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TimesLast7days { get; set; }
		[JsonProperty("TimesLast30days", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TimesLast30days { get; set; }
		[JsonProperty("TotalMaintenanceTimes", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TotalMaintenanceTimes { get; set; }
	}
	[JsonObject("CFirmwareUpdateInfo")]
	public class CFirmwareUpdateInfo
	{
		/// <summary>
		/// This property and ComponentName read from the keys UpdateDateTime and Name, which differ
		/// from their C# names.
		/// </summary>
		[JsonProperty("UpdateDateTime")]
		public String FirmwareUpdateDateTime { get; set; }
		[JsonProperty("Name")]
		public String ComponentName { get; set; }
		[JsonProperty("UpdatedVersion")]
		public String UpdatedVersion { get; set; }
	}
	[JsonObject("CSparePartsInfo")]
	public class CSparePartsInfo
	{
		/// <summary>
		/// The JSON key is the attribute string exactly as written, which differs from the property
		/// name in letter case.
		/// </summary>
		[JsonProperty("RelatecomponentName")]
		public String RelateComponentName { get; set; }
		[JsonProperty("SparePartsID")]
		public String SparePartsID { get; set; }
		[JsonProperty("DedicatedID")]
		public String DedicatedID { get; set; }
		/// <summary>
		/// The two numeric spare-part fields default to -1 when absent, while the unit and text
		/// fields stay null.
		/// </summary>
		[JsonProperty("RecommendedExchangeValue", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double RecommendedExchangeValue { get; set; }
		[JsonProperty("ExchangeValueUnit")]
		public String ExchangeValueUnit { get; set; }
		[JsonProperty("ChangedDateTime")]
		public String ChangedDateTime { get; set; }
		[JsonProperty("Reason")]
		public String Reason { get; set; }
		[JsonProperty("CounterValue", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double CounterValue { get; set; }
		[JsonProperty("CounterUnit")]
		public String CounterUnit { get; set; }
	}
	[JsonObject("CHeadCleaning")]
	public class CHeadCleaning
	{
		/// <summary>
		/// A section with a single string field, left null when the key is absent.
		/// </summary>
		[JsonProperty("CleaningDateTime")]
		public String CleaningDateTime { get; set; }
	}
	[JsonObject("CUsageInfo")]
	public class CUsageInfo
	{
		[JsonProperty("OSNameControllerPC")]
		public String OSNameControllerPC { get; set; }
		[JsonProperty("HDDFreeCapacity", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 HDDFreeCapacity { get; set; }
		[JsonProperty("FirstBootDateTime")]
		public String FirstBootDateTime { get; set; }
		[JsonProperty("BootDateTime")]
		public String BootDateTime { get; set; }
		[JsonProperty("SelectedLanguage")]
		public String SelectedLanguage { get; set; }
		[JsonProperty("LastPrintedDateTime")]
		public String LastPrintedDateTime { get; set; }
		[JsonProperty("FirstPrintedDateTime")]
		public String FirstPrintedDateTime { get; set; }
		[JsonProperty("TotalEnergizedTime", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TotalEnergizedTime { get; set; }
		/// <summary>
		/// Declared as a string, unlike the Int32 TotalEnergizedTime, so its value is passed
		/// through without numeric conversion.
		/// </summary>
		[JsonProperty("TotalPrintTime")]
		public String TotalPrintTime { get; set; }
		[JsonProperty("TotalThroughputByImagePrinting", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double TotalThroughputByImagePrinting { get; set; }
		/// <summary>
		/// Both ink consumption arrays reuse CInkUsage and are null when absent.
		/// </summary>
		[JsonProperty("TotalInkConsumption", DefaultValueHandling = DefaultValueHandling.Populate)]
		public CInkUsage[] TotalInkConsumption { get; set; }
		[JsonProperty("TotalInkConsumptionByHeadFlushing", DefaultValueHandling = DefaultValueHandling.Populate)]
		public CInkUsage[] TotalInkConsumptionByHeadFlushing { get; set; }
		/// <summary>
		/// The JSON key contains "(m2)", which is not a valid identifier, so the attribute maps it
		/// onto TotalPrintedArea_m2.
		/// </summary>
		[JsonProperty("TotalPrintedArea(m2)", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double TotalPrintedArea_m2 { get; set; }
		[JsonProperty("TotalPrintedAreaWhite", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double TotalPrintedAreaWhite { get; set; }
		[JsonProperty("TotalPrintedAreaVarnish", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double TotalPrintedAreaVarnish { get; set; }
		/// <summary>
		/// Like TotalPrintedArea_m2, the 30-day and 60-day keys carry "(m2)", and the attribute
		/// maps them onto plain property names.
		/// </summary>
		[JsonProperty("TotalPrintedLast30days(m2)", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double TotalPrintedLast30days { get; set; }
		[JsonProperty("TotalPrintedLast60days(m2)", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Double TotalPrintedLast60days { get; set; }
		/// <summary>
		/// The distance, pass and boot counters are Int32 and take -1 when their keys are absent.
		/// </summary>
		[JsonProperty("TotalCRPasses", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TotalCRPasses { get; set; }
		[JsonProperty("TotalCRDistance", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TotalCRDistance { get; set; }
		[JsonProperty("TotalGantryDistance", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 TotalGantryDistance { get; set; }
		[JsonProperty("BootCount", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(-1)]
		public Int32 BootCount { get; set; }
	}
}
