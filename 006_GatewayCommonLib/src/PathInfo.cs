/*
 * Builds two directory paths: the folder of the entry assembly, and a fixed subfolder under the
 * machine-wide common application data folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace Gateway.CommonLib
{
	public static class PathInfo
	{
		/// <summary>
		/// DBファイル置き場のフォルダー名
		/// </summary>
		public static readonly string DB_FILE_DIR = "MIVOLIX";

		/// <summary>
		/// アプリ実行ファイルが置かれているディレクトリ情報を取得
		/// </summary>
		public static string GetAppDirectory()
		{
			return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ;
		}

		/// <summary>
		/// DBファイルが置かれているディレクトリ情報を取得
		/// </summary>
		public static string GetDbFileDirectory()
		{
			// The folder is joined with a literal backslash, not Path.Combine, so the result
			// always uses a Windows separator.
			return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + DB_FILE_DIR;
		}
	}
}
