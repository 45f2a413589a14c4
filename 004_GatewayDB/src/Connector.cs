/*
 * Stores and reads gateway data in an embedded Firebird database. Init resolves the file path,
 * creates the database or replaces an outdated one, and fills the connection-string builder that
 * every data method needs. Until that builder exists, the data methods return ERROR_BEFORE_INIT.
 * Each data method opens its own unpooled connection, retries with a sleep while opening fails
 * with database errors, runs its SQL and closes the connection in a finally block. Writes run SQL
 * text from MakeSqlCommand or MakeSqlCommandForSystem inside one transaction. Reads collect rows
 * as column-name-to-string dictionaries, and Select and SelectAll then convert them with
 * DBDataFormat.ConvertDbDataSet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading;

using FirebirdSql.Data.FirebirdClient;

using Gateway.CommonLib;
using Gateway.Json;
using Gateway.Log;
using System.Globalization;

namespace Gateway.DB
{
	public partial class Connector
	{
		/// <summary>
		/// Stays null until Init fills it, and Init sets it back to null when creating the database
		/// throws. Each data method checks it first and builds its connection from its
		/// ConnectionString.
		/// </summary>
		private FbConnectionStringBuilder _fbStringBuilder = null;
		private Dictionary<string, int> _colorNameDictionary = null;
		private string _serialNumber = "";
        /// <summary>
        /// Starts as an empty dictionary, so it is never null before SetValidPartsList runs; that
        /// method stores the caller's dictionary itself in its place.
        /// </summary>
        private Dictionary<string, string> _sparePartsIdTable = new Dictionary<string, string>();
        private List<string> _convertTableList = null;
        /// <summary>
        /// Set together with _dueTime by SetStatusMonitoringTimer and used by
        /// ResetOfflineCheckTimer after a status save succeeds.
        /// </summary>
        private Timer _offlineCheckTimer = null;
        private int _dueTime = 0;

        public Connector()
		{
			// Changes the culture of the constructing thread only, so numbers and dates formatted
			// as text on that thread follow en-US rules while other threads keep their own.
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
            _offlineCheckTimer = null;
            _colorNameDictionary = null;
			_serialNumber = "";
            _dueTime = 0;
        }

		/// <summary>
		/// Returns SUCCESS, ERROR_FATAL or ERROR_DB_CREATE. A null or empty dbPath selects the
		/// default application directory. With create false, a missing file is left absent and
		/// SUCCESS is still returned.
		/// </summary>
		public int Init(string user, string password = "", string dbPath = null, bool create = true)
		{
			string dir = "";
			string dbPathFinal = dbPath;
			if (string.IsNullOrEmpty(dbPathFinal))
			{
                try
                {
					// CreateDirectory does nothing when the directory exists. A failure here
					// returns before the builder is created, so the data methods keep returning
					// ERROR_BEFORE_INIT.
					dir = PathInfo.GetDbFileDirectory() + @"\" + DB_APP_DIR;
					System.IO.Directory.CreateDirectory(dir);
					dbPathFinal = dir + @"\" + DB_FILE_NAME;
				}
                catch (Exception ex)
                {
					LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Make Path Error", LogLevel.FATAL);
					return ERROR_FATAL;
				}
			}
			// Build connection settings
			_fbStringBuilder = new FbConnectionStringBuilder();
			_fbStringBuilder.DataSource = "localhost";
			// Paths are first joined with backslashes. On Windows this replace changes nothing;
			// elsewhere "data\gw.fdb" becomes "data/gw.fdb".
			_fbStringBuilder.Database = dbPathFinal.Replace('\\', Path.DirectorySeparatorChar); // fbclientはパスをそのまま使う
			_fbStringBuilder.Charset = (FbCharset.Utf8).ToString();
			_fbStringBuilder.UserID = user;
			_fbStringBuilder.Password = password;
			// Embedded mode with pooling off means each using block really opens and releases the
			// database file, instead of leaving the connection in a pool.
			_fbStringBuilder.ServerType = FbServerType.Embedded;
			_fbStringBuilder.ClientLibrary = "fbclient.dll";
			_fbStringBuilder.Pooling = false;

			// Create database file
			try
			{
				{
                    if (File.Exists(dbPathFinal))
					{
						// File already exists
						// DB version check
						LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Check DB Version");
						string dbVersion = "";
						if (GetDBVersion(out dbVersion) != SUCCESS)
						{
							LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Open Exception.", LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						// When the stored version differs from DB_VERSION_LATEST, the current file
						// is renamed to the old-version name and a fresh database is created at
						// the original path. Only one such backup is kept.
						if (dbVersion != DB_VERSION_LATEST)
						{
							// File is older version (the copy of an earlier upgrade is replaced)
							string dbPathOldVer = (string.IsNullOrEmpty(dir) ? Path.GetDirectoryName(dbPathFinal) : dir) + @"\" + DB_FILE_NAME_OLD_VER;
							// File.Delete does not throw when the file is missing, so the first
							// upgrade works. The delete is needed because File.Move fails when the
							// destination already exists.
							File.Delete(dbPathOldVer);
							File.Move(dbPathFinal, dbPathOldVer);
							if (CreateDB(dbPathFinal) != SUCCESS)
							{
								LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Create Exception", LogLevel.DEBUG);
								return ERROR_FATAL;
							}
						}
					}
					else
					{
						// No file
						if (create)
						{
							if (CreateDB(dbPathFinal) != SUCCESS)
							{
								LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Create Exception", LogLevel.DEBUG);
								return ERROR_FATAL;
							}
						}
					}
                }
			}
			catch (Exception e)
			{
				LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.FATAL);
				_fbStringBuilder = null;
				return ERROR_DB_CREATE;
			}

			return SUCCESS;
		}

        /// <summary>
        /// 不良部品情報テーブル・状態遷移情報テーブルのデータ保存後チェックタイマ
        /// </summary>
        /// <param name="timer">監視用タイマー</param>
        /// <param name="dueTime">タイムアウト時間[ms]</param>
        public void SetStatusMonitoringTimer(Timer timer, int dueTime)
        {
            // Only stores the timer and the time; nothing here starts or changes the timer.
            _offlineCheckTimer = timer;
            _dueTime = dueTime;
        }

        /// <summary>
        /// システム情報テーブルのSystemValueに代入する指定の文字列リスト
        /// </summary>
        /// <param name="validPartsList"></param>
        public void SetValidPartsList (Dictionary<string,string> validPartsList)
        {
            _sparePartsIdTable = validPartsList;
        }

        /// <summary>
        /// Dataを解析しテーブルに挿入・更新する。
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="update"></param>
        /// <returns></returns>
		public int InsertOrUpdate(GatewayJsonStruct jsonData, DateTime update)
		{
			if (_fbStringBuilder == null)
			{
				return ERROR_BEFORE_INIT;
			}
			if ((jsonData == null))
			{
				return ERROR_PARAM;
			}
			if (jsonData.DeviceSpecificData == null || string.IsNullOrEmpty(jsonData.DeviceSpecificData.SerialNumber))
			{
				return ERROR_PARAM_STRUCT;
			}
			// Get Serial Number
			string serial = null;
			// The return value is ignored and only the out value is used. With no stored serial,
			// the incoming one is accepted; with a stored serial that differs,
			// WARNING_DIFFERENT_SERIAL_NUMBER is returned and nothing is written.
			ReadSerialNumber(out serial);
			if (string.IsNullOrEmpty(serial))
			{
				serial = jsonData.DeviceSpecificData.SerialNumber;
			}
			else
			{
				if (jsonData.DeviceSpecificData.SerialNumber != serial)
				{
					return WARNING_DIFFERENT_SERIAL_NUMBER;
				}
			}

			string[] sqlCommandArray = null;
			// The SQL text is built before any connection is opened, so a build failure returns
			// its code without touching the database.
			int result = MakeSqlCommand(jsonData, out sqlCommandArray, update);
			if (result != SUCCESS)
			{
				return result;
			}
			using (FbConnection fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
			{
				using (FbCommand fbCommand = fbConnection.CreateCommand())
				{
					FbTransaction sqlTransaction = null;
					int cnt = 0;
					bool isOpen = false;
					// A DbException sleeps OPEN_WAIT_INTERVAL and tries again, up to
					// OPEN_WAIT_RETRY times; any other exception ends at once with ERROR_FATAL. If
					// every try fails, the loop ends with isOpen false.
					for (int j = 0; j < OPEN_WAIT_RETRY; j++)
					{
						try
						{
							fbConnection.Open();
						}
						catch (System.Data.Common.DbException e)
						{
							Thread.Sleep(OPEN_WAIT_INTERVAL);
							continue;
						}
						catch (Exception e)
						{
							LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + e.Message, LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						isOpen = true;
						break;
					}
					if (isOpen == false)
					{
						return WARNING_DB_OPEN;
					}

					try
					{
						try
						{
							// The freshness check runs only when status info, its main status and
							// its occurred time are all present; other data skips straight to the
							// writes.
							if ((jsonData.StatusInfo != null) && (jsonData.StatusInfo.MainStatusInfo != null) && (jsonData.StatusInfo.OccurredDateTime != null))
							{
								var insertedTime = jsonData.StatusInfo.OccurredDateTime;
								string updatedTime = null;
								fbCommand.CommandText = "SELECT occurred_date_time FROM STATUS_INFO order by updated desc ROWS 1;";
								using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
								{
									while (fbDataReader.Read())
									{
										// cnt is still 0 here, so the first column,
										// occurred_date_time, is read. ROWS 1 limits the result to
										// the most recently updated row.
										updatedTime = fbDataReader.GetString(cnt);
									}
								}

								if (!string.IsNullOrEmpty(updatedTime))
								{
									// If CompareISO8601DateTime returns false for the stored and
									// incoming times, the data is treated as older and nothing is
									// written. The finally block still closes the connection. An
									// empty STATUS_INFO table skips this check.
									if (!CompareISO8601DateTime(updatedTime, insertedTime))
									{
										LogManager.OutputLogW(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Received data is older(" + updatedTime + "," + insertedTime + ").", LogLevel.INFO);
										return WARNING_INSERT_DATA_IS_OLDER;
									}
									else
									{
										LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "OK(" + updatedTime + "," + insertedTime + ").");
									}
								}
							}
						}
						catch (Exception e)
						{
							throw;
						}

						// The transaction starts after the freshness check, so the check and the
						// writes do not share a transaction.
						sqlTransaction = fbConnection.BeginTransaction();
						fbCommand.Transaction = sqlTransaction;
						// All commands run in array order inside one transaction. Any failure
						// rolls them all back, so no partial set of rows stays in the tables.
						for (cnt = 0; cnt < sqlCommandArray.Length; cnt++)
						{
							fbCommand.CommandText = sqlCommandArray[cnt];
							fbCommand.ExecuteNonQuery();
						}
						sqlTransaction.Commit();
					}
					catch (Exception e)
					{
						if (sqlTransaction != null)
						{
							sqlTransaction.Rollback();
						}
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.FATAL);
						// CommandText still holds the statement that failed, or the freshness
						// query if that failed, so the log shows which SQL caused the error.
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Execute -> " + fbCommand.CommandText, LogLevel.FATAL);
						return ERROR_INSERT_OR_UPDATE;
					}
					finally
					{
						fbConnection.Close();
					}
				}
			}

            //正常にデータ保存が完了した場合は、タイマーをセットする
            if(jsonData.StatusInfo != null){
                // Reached only after a successful commit of data that carries StatusInfo. Every
                // early return, including the older-data warning, skips the timer reset.
                ResetOfflineCheckTimer();
            }
			return SUCCESS;
		}

		/// <summary>
		/// システム情報テーブルを更新するメソッド
		/// </summary>
		/// <param name="gatewayTable"></param>
		/// <param name="updateOrInsertData"></param>
		/// <returns></returns>
		public int InsertOrUpdateForSystem(GatewayTable gatewayTable, Dictionary<string, string> updateOrInsertData)
		{
			if (_fbStringBuilder == null)
			{
				return ERROR_BEFORE_INIT;
			}
			if (updateOrInsertData == null || updateOrInsertData.Count == 0)
			{
				return ERROR_PARAM;
			}

			string[] sqlCommandArray = null;
			int result = MakeSqlCommandForSystem(gatewayTable, updateOrInsertData, out sqlCommandArray, DateTime.Now);
			if (result != SUCCESS)
			{
				return result;
			}

			using (FbConnection fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
			{
				using (FbCommand fbCommand = fbConnection.CreateCommand())
				{

					FbTransaction sqlTransaction = null;
					int cnt = 0;
					bool isOpen = false;
					for (int j = 0; j < OPEN_WAIT_RETRY; j++)
					{
						try
						{
							fbConnection.Open();
						}
						catch (System.Data.Common.DbException e)
						{
							Thread.Sleep(OPEN_WAIT_INTERVAL);
							continue;
						}
						catch (Exception e)
						{
							LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + e.Message, LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						isOpen = true;
						break;
					}
					if (isOpen == false)
					{
						return WARNING_DB_OPEN;
					}

					try
					{
						sqlTransaction = fbConnection.BeginTransaction();
						fbCommand.Transaction = sqlTransaction;
						for (cnt = 0; cnt < sqlCommandArray.Length; cnt++)
						{
							fbCommand.CommandText = sqlCommandArray[cnt];
							fbCommand.ExecuteNonQuery();
						}
						sqlTransaction.Commit();
					}
					catch (Exception e)
					{
						if (sqlTransaction != null)
						{
							sqlTransaction.Rollback();
						}
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, LogLevel.FATAL);
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Execute -> " + fbCommand.CommandText, LogLevel.FATAL);
						return ERROR_INSERT_OR_UPDATE;
					}
					finally
					{
						fbConnection.Close();
					}
				}
			}
			return SUCCESS;
		}

		/// <summary>
		/// データベースから条件にあったデータを取得する。
		/// 条件を指定できればよいが、タイムとデータがストリングのままなので、時間で比較できない。
		/// 保存後に内部でstringに変換するか、クエリの指定はDB自体に行ってしまうか、悩み中。
		/// http://firebirdsql.org/file/documentation/html/en/refdocs/fblangref25/firebird-25-language-reference.html
		/// データはただの時刻でタイムゾーンなし http://firebirdsql.org/file/documentation/reference_manuals/fblangref25-en/html/fblangref25-functions-extractract.html 
		/// ユーザの設定次第で時間比較が破たんする。
		/// 要注意。
		/// </summary>
		/// <param name="gatewayTable"></param>
		/// <param name="resultData"></param>
		/// <returns></returns>
		public int Select(GatewayTable gatewayTable, out DBDataFormat[] resultData, int max = -1)
		{
			// The default max of -1 means no row limit, because only a positive MaxRow adds a ROWS
			// clause. No Where condition is passed, so every row is read, newest update first.
			return Select(new SelectCondition(gatewayTable, max, (string)null), out resultData);
		}

		/// <summary>
		/// Builds a query such as "SELECT * FROM X WHERE A = 1 ORDER BY UPDATED DESC ROWS 10" from
		/// TableName X, Where "A = 1" and MaxRow 10. The rows are then converted to DBDataFormat,
		/// and resultData stays null on any failure.
		/// </summary>
		public int Select(SelectCondition condition, out DBDataFormat[] resultData)
		{
			Stopwatch sw = new Stopwatch();
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Start Time: Select()", LogLevel.DEBUG);
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, " - TableName:     " + condition.TableName, LogLevel.DEBUG);
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, " - Where:         " + condition.Where, LogLevel.DEBUG);
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, " - MaxRow:        " + condition.MaxRow, LogLevel.DEBUG);
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, " - AdvancedQuery: " + condition.AdvancedQuery, LogLevel.DEBUG);
			sw.Start();

			resultData = null;
			if (_fbStringBuilder == null)
			{
				return ERROR_BEFORE_INIT;
			}
			if (condition == null || condition.TableName == GatewayTable.undefine)
			{
				return ERROR_PARAM;
			}

			List<Dictionary<string, string>> tmpResultData = new List<Dictionary<string, string>>();
			using (FbConnection fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
			{
				using (FbCommand fbCommand = fbConnection.CreateCommand())
				{
					bool isOpen = false;
					for (int j = 0; j < OPEN_WAIT_RETRY; j++)
					{
						try
						{
							fbConnection.Open();
						}
						catch (System.Data.Common.DbException e)
						{
							Thread.Sleep(OPEN_WAIT_INTERVAL);
							continue;
						}
						catch (Exception e)
						{
							LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + e.Message, LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						isOpen = true;
						break;
					}
					if (isOpen == false)
					{
						return WARNING_DB_OPEN;
					}
					try
					{
						// A non-empty AdvancedQuery replaces the whole query, so Where, MaxRow and
						// the ordering are ignored. The rows are still converted using TableName,
						// so their columns must fit that table's format.
						if (string.IsNullOrEmpty(condition.AdvancedQuery))
						{
							// 通常，基本的なクエリは自分で作る。
							fbCommand.CommandText = "SELECT * FROM " + condition.TableName.ToString();
							if (!string.IsNullOrEmpty(condition.Where))
							{
								fbCommand.CommandText += " WHERE " + condition.Where;
							}
							// そろえましょう。
							fbCommand.CommandText += " ORDER BY UPDATED DESC";

							if (condition.MaxRow > 0)
							{
								fbCommand.CommandText += " ROWS " + condition.MaxRow;
							}
						}
						else
						{
							// 複雑な（テーブル結合等）場合は上位でよろしくやる。
							fbCommand.CommandText = condition.AdvancedQuery.ToString();
						}
						using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
						{
							int cnt = 0;
							while (fbDataReader.Read())
							{
								tmpResultData.Add(new Dictionary<string, string>());
								for (int i = 0; i < fbDataReader.FieldCount; i++)
								{
									// Each row becomes a dictionary keyed by column name. A query
									// returning two columns with the same name makes Add throw,
									// which ends in ERROR_SELECT.
									tmpResultData[cnt].Add(fbDataReader.GetName(i), fbDataReader.GetString(i));
								}
								cnt++;
							}
						}
					}
					catch (Exception e)
					{
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message + ", Query-> " + fbCommand.CommandText, LogLevel.FATAL);
						return ERROR_SELECT;
					}
					finally
					{
						fbConnection.Close();
					}
				}
			}

			// いったんstringの形で格納していたものを、専用のフォーマットに変換する。
			// データ数分だけ用意。
			List<DBDataFormat> tmpDataSet = new List<DBDataFormat>();
			try
			{
				// A FormatException from any row returns ERROR_PARSE_DATA with resultData null and
				// discards every row read. Other exception types are not caught here.
				for (int i = 0; i < tmpResultData.Count; i++)
				{
					tmpDataSet.Add(DBDataFormat.ConvertDbDataSet(condition.TableName, tmpResultData[i]));
				}
			}
			catch (System.FormatException fe)
			{
				LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, fe.Message);
				return ERROR_PARSE_DATA;
			}
			// A query with no rows yields an empty array, not null.
			resultData = tmpDataSet.ToArray();

			sw.Stop();
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "End Time: Select() -> " + sw.ElapsedMilliseconds + "[msec]", LogLevel.DEBUG);

			return SUCCESS;
		}

		/// <summary>
		/// 最新のステータスを取得する
		/// </summary>
		/// <param name="resultData"></param>
		/// <returns></returns>
		public int SelectLatestStatus(out List<Dictionary<string, string>> resultData)
		{
			Stopwatch sw = new Stopwatch();
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Start Time: SelectLatestStatus()", LogLevel.DEBUG);
			sw.Start();

			resultData = null;
			if (_fbStringBuilder == null)
			{
				return ERROR_BEFORE_INIT;
			}

			List<Dictionary<string, string>> tmpResultData = new List<Dictionary<string, string>>();
			using (FbConnection fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
			{
				using (FbCommand fbCommand = fbConnection.CreateCommand())
				{
					bool isOpen = false;
					for (int j = 0; j < OPEN_WAIT_RETRY; j++)
					{
						try
						{
							fbConnection.Open();
						}
						catch (System.Data.Common.DbException e)
						{
							Thread.Sleep(OPEN_WAIT_INTERVAL);
							continue;
						}
						catch (Exception e)
						{
							LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + e.Message, LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						isOpen = true;
						break;
					}
					if (isOpen == false)
					{
						return WARNING_DB_OPEN;
					}
					try
					{
						//ステータス情報テーブルから最新のログから時刻を取り出す
						fbCommand.CommandText = "SELECT OCCURRED_DATE_TIME FROM STATUS_INFO order by updated desc ROWS 1";
						String latestTime = "";
						using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
						{
							while (fbDataReader.Read())
							{
								for (int i = 0; i < fbDataReader.FieldCount; i++)
								{
									latestTime = (fbDataReader.GetString(i));
								}
							}
						}
						// With no status rows, SUCCESS is returned while resultData is still null,
						// so callers must treat null as "no status" rather than as a failure.
						if (string.IsNullOrWhiteSpace(latestTime))
						{
							return SUCCESS;
						}

						// ステータス情報テーブルから日時から最新のエラー情報をJOINして判定に必要な情報を抽出
						// https://pg.sios.jp/?tech-blog/id=40
						fbCommand.CommandText = "SELECT "
						+ "a.SERIAL_NUMBER"
						+ ", a.STATUS_CODE"
						+ ", b.STATUS_DETAILS"
						+ ", b.ACTIONS"
						+ ", a.OCCURRED_DATE_TIME"
						+ ", c.IS_OFFLINE"
						+ " FROM STATUS_INFO a"
						+ " left outer join STATUS_CONVERT c"
						+ " ON a.STATUS_CODE = c.IMGW_ERROR_CODE"
						+ " left outer join STATUS_MESSAGE_INFO b"
						+ " ON a.STATUS_CODE = b.STATUS_CODE"
						+ " WHERE a.OCCURRED_DATE_TIME = @occurredDateTime";
						// The time is bound as a parameter and compared by value. Several
						// STATUS_INFO rows sharing that time all come back, and the left joins
						// keep rows that have no convert or message entry.
						fbCommand.Parameters.AddWithValue("@occurredDateTime", latestTime);
						using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
						{
							int cnt = 0;
							while (fbDataReader.Read())
							{
								tmpResultData.Add(new Dictionary<string, string>());
								for (int i = 0; i < fbDataReader.FieldCount; i++)
								{
									tmpResultData[cnt].Add(fbDataReader.GetName(i), fbDataReader.GetString(i));
								}
								cnt++;
							}

						}
					}
					catch (Exception e)
					{
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message + ", Query-> " + fbCommand.CommandText, LogLevel.FATAL);
						return ERROR_SELECT;
					}
					finally
					{
						fbConnection.Close();
					}
				}
			}
			resultData = tmpResultData;
			sw.Stop();
			LogManager.OutputLogI(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "End Time: SelectLatestStatus() -> " + sw.ElapsedMilliseconds + "[msec]", LogLevel.DEBUG);
			return SUCCESS;
		}


		/// <summary>
		/// システム情報を取得する
		/// </summary>
		/// <param name="table"></param>
		/// <param name="resultData"></param>
		/// <returns></returns>
		public int SelectForSystem(GatewayTable table, out Dictionary<string, string> resultData)
		{
			resultData = null;
			if (_fbStringBuilder == null)
			{
				return ERROR_BEFORE_INIT;
			}
			if (table == GatewayTable.undefine)
			{
				return ERROR_PARAM;
			}

			Dictionary<string, string> tmpResultData = new Dictionary<string, string>();
			using (FbConnection fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
			{
				using (FbCommand fbCommand = fbConnection.CreateCommand())
				{
					bool isOpen = false;
					for (int j = 0; j < OPEN_WAIT_RETRY; j++)
					{
						try
						{
							fbConnection.Open();
						}
						catch (System.Data.Common.DbException e)
						{
							Thread.Sleep(OPEN_WAIT_INTERVAL);
							continue;
						}
						catch (Exception e)
						{
							LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DB Open Exception: " + e.Message, LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						isOpen = true;
						break;
					}
					if (isOpen == false)
					{
						return WARNING_DB_OPEN;
					}
					try
					{
						fbCommand.CommandText = "SELECT * FROM " + table.ToString();
						using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
						{
							int cnt = 0;
							while (fbDataReader.Read())
							{
								String key = null;
								String val = null;
								for (int i = 0; i < fbDataReader.FieldCount; i++)
								{
									if (fbDataReader.GetName(i) == "SYSTEM_KEY")
									{
										key = (fbDataReader.GetString(i));
									}
									else if (fbDataReader.GetName(i) == "SYSTEM_VALUE")
									{
										val = (fbDataReader.GetString(i));
									}
								}
								// A row without a SYSTEM_KEY value leaves key null. Add throws on
								// a null or repeated key, which ends in ERROR_SELECT with
								// resultData null.
								tmpResultData.Add(key, val);
								cnt++;
							}

						}
					}
					catch (Exception e)
					{
						LogManager.OutputLogF(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message + ", Query-> " + fbCommand.CommandText, LogLevel.FATAL);
						return ERROR_SELECT;
					}
					finally
					{
						fbConnection.Close();
					}
				}
			}
			resultData = tmpResultData;
			return SUCCESS;
		}

		// 全テーブルのデータを一度に取得する
		public int SelectAll(GatewayTable[] gatewayTable, out Dictionary<GatewayTable, object[]> resultData, int max = -1)
		{
			resultData = null;
			List<SelectCondition> conditionList = new List<SelectCondition>();
			foreach (GatewayTable table in gatewayTable)
			{
				conditionList.Add(new SelectCondition(table, max, (string)null));
			}
			return SelectAll(conditionList.ToArray(), out resultData);
		}

		/// <summary>
		/// All tables are read over one connection, one query after another. Any query or
		/// conversion failure discards every result, so the caller gets either all tables or none.
		/// </summary>
		public int SelectAll(SelectCondition[] condition, out Dictionary<GatewayTable, object[]> resultData)
		{
			resultData = null;
			if (_fbStringBuilder == null)
			{
				return ERROR_BEFORE_INIT;
			}
			if (condition == null)
			{
				return ERROR_PARAM;
			}
			foreach (SelectCondition c in condition)
			{
				if (c.TableName == GatewayTable.undefine)
				{
					return ERROR_PARAM;
				}
			}

			Dictionary<GatewayTable, List<Dictionary<string, string>>> tmpResultList = new Dictionary<GatewayTable, List<Dictionary<string, string>>>();
			using (FbConnection fbConnection = new FbConnection(_fbStringBuilder.ConnectionString))
			{
				using (FbCommand fbCommand = fbConnection.CreateCommand())
				{
					bool isOpen = false;
					for (int j = 0; j < OPEN_WAIT_RETRY; j++)
					{
						try
						{

							fbConnection.Open();
						}
						catch (System.Data.Common.DbException e)
						{
							Thread.Sleep(OPEN_WAIT_INTERVAL);
							continue;
						}
						catch (Exception e)
						{
							LogManager.OutputLogF("Connector.Select", "DB Open Exception: " + e.Message, LogLevel.DEBUG);
							return ERROR_FATAL;
						}
						isOpen = true;
						break;
					}
					if (isOpen == false)
					{
						return WARNING_DB_OPEN;
					}
					try
					{
						for (int i = 0; i < condition.Length; i++)
						{
							// 通常，基本的なクエリは自分で作る。
							fbCommand.CommandText = "SELECT * FROM " + condition[i].TableName.ToString();
							if (!string.IsNullOrEmpty(condition[i].Where))
							{
								// The condition text is appended after a single space with no
								// keyword added, so it must include WHERE itself, unlike in
								// Select.
								fbCommand.CommandText += " " + condition[i].Where;
							}
							// そろえましょう。
							fbCommand.CommandText += " ORDER BY UPDATED DESC ";

							if (condition[i].MaxRow > 0)
							{
								fbCommand.CommandText += " ROWS " + condition[i].MaxRow;
							}
							List<Dictionary<string, string>> tmpResultDataList = new List<Dictionary<string, string>>();

							using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
							{
								int cnt = 0;
								while (fbDataReader.Read())
								{
									tmpResultDataList.Add(new Dictionary<string, string>());
									for (int k = 0; k < fbDataReader.FieldCount; k++)
									{
										tmpResultDataList[cnt].Add(fbDataReader.GetName(k), fbDataReader.GetString(k));
									}
									cnt++;
								}
							}

							// Listing the same table twice makes Add throw on the second, which
							// returns ERROR_SELECT.
							tmpResultList.Add(condition[i].TableName, tmpResultDataList);
						}
					}
					catch (Exception e)
					{
						LogManager.OutputLogF("Connector.SelectAll", e.Message + ", Query-> " + fbCommand.CommandText, LogLevel.FATAL);
						return ERROR_SELECT;
					}
					finally
					{
						fbConnection.Close();
					}
				}
			}

			// いったんstringの形で格納していたものを、専用のフォーマットに変換する。
			// 一つのテーブルあたりのデータ数分だけ用意。
			Dictionary<GatewayTable, object[]> tmpResultData = new Dictionary<GatewayTable, object[]>();
			try
			{
				for (int i = 0; i < condition.Length; i++)
				{
					// Rows are looked up by table and converted table by table. A FormatException
					// in any table returns ERROR_PARSE_DATA and drops the tables already
					// converted.
					List<Dictionary<string, string>> tmpResultForATable = tmpResultList[condition[i].TableName];
					List<DBDataFormat> tmpDataFormatForATable = new List<DBDataFormat>();

					for (int j = 0; j < tmpResultForATable.Count; j++)
					{
						tmpDataFormatForATable.Add(DBDataFormat.ConvertDbDataSet(condition[i].TableName, tmpResultForATable[j]));
					}
					// Each value is an array of DBDataFormat stored as object[], so callers cast
					// the elements back to DBDataFormat.
					tmpResultData.Add(condition[i].TableName, tmpDataFormatForATable.ToArray());
				}
			}
			catch (System.FormatException fe)
			{
				LogManager.OutputLogE(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, fe.Message);
				return ERROR_PARSE_DATA;
			}
			resultData = tmpResultData;
			return SUCCESS;
		}
	}
}
