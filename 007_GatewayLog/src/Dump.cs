/*
 * Writes dump payloads to disk under a dump folder and removes old ones. Init must run first: it
 * picks the base folder through PathInfo, sets _jsonDir to that base plus \dump, and creates it.
 * Each JsonFile overload writes one file per call into a per-day subfolder named yyyyMMdd. Text is
 * written as UTF-8 without a byte order mark under a .json name, and bytes go under a .dat name.
 * DeleteOldDumpFiles keeps only the newest day folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Gateway.CommonLib;

namespace Gateway.Log
{
    /// <summary>
    /// 例外ダンプをファイルに出力するクラス
    /// </summary>
    public static class Dump
    {
        private static string _currentDir;
        /// <summary>
        /// Root of all dump output. It stays null until Init runs, and DeleteOldDumpFiles treats
        /// that as nothing to delete.
        /// </summary>
        private static string _jsonDir;

        /// <summary>
        /// Appディレクトリ直下のlogディレクトリに、指定名称ディレクトリを作成して出力する場合はtargetDir、
        /// 一つ上のAppディレクトリに出力する場合は空（NULL、または文字長が0）を指定する
        /// </summary>
        /// <param name="targetDir">直下に出力する先のディレクトリ名。一つ上のAppディレクトリに出力する場合は空（NULL、文字長が0）を入れる</param>
        public static void Init(string targetDir)
        {
            // A null or empty name puts dump directly under the app directory. Otherwise the
            // folder is nested as the DB file directory plus \targetDir.
            if (string.IsNullOrEmpty(targetDir))
            {
                _currentDir = PathInfo.GetAppDirectory();
            }
            else
            {
                _currentDir = PathInfo.GetDbFileDirectory() + "\\" + targetDir; //appDir
            }
            _jsonDir = _currentDir + "\\dump";
            Directory.CreateDirectory(_jsonDir);
        }

        /// <summary>
        /// 指定テキスト情報を指定ディレクトリ下のdumpディレクトリに日時単位ディレクトリを作成し、指定ヘッダ＋年月日_時分秒ミリ秒.jsonという名称のファイルに出力する
        /// ヘッダが空だったらそのままの名称になる
        /// </summary>
        /// <param name="filenameHeader">出力するファイル名の先頭文字列</param>
        /// <param name="content">出力するテキスト情報</param>
        public static void JsonFile(string filenameHeader, string content)
        {
            // One timestamp feeds both the file name and the day folder, so a call just before
            // midnight cannot put its file in the next day's folder.
            var now = DateTime.Now;
            // The quoted '.json' is emitted literally, so header err_ yields err_ followed by
            // yyyyMMdd_HHmmssfff.json, and an empty header leaves only the timestamp. Two calls in
            // the same millisecond with the same header share a name, and the second overwrites
            // the first.
            string filename = filenameHeader + now.ToString("yyyyMMdd_HHmmssfff'.json'");
            string day_dir = _jsonDir + "\\" + now.ToString("yyyyMMdd");
            if (!Directory.Exists(day_dir))
            {
                Directory.CreateDirectory(day_dir);
            }
            // Only the write is guarded here, and a failed write is swallowed so the caller
            // continues.
            try
            {
                var encUtf8WoBom = new UTF8Encoding(false);
                File.WriteAllText(day_dir + "\\" + filename, content, encUtf8WoBom);
            }
            catch (Exception)
            {
                //JSONファイルの書き出しに失敗しても処理は止めない
            }
        }

        /// <summary>
        /// 指定バイナリ情報を指定ディレクトリ下のdumpディレクトリに日時単位ディレクトリを作成し、指定ヘッダ＋年月日_時分秒ミリ秒.datという名称のファイルに出力する
        /// ヘッダが空だったらそのままの名称になる
        /// </summary>
        /// <param name="filenameHeader">出力するファイル名の先頭文字列</param>
        /// <param name="content">出力するバイナリ情報</param>
        public static void JsonFile(string filenameHeader, byte[] content)
        {
            var now = DateTime.Now;
            string filename = filenameHeader + now.ToString("yyyyMMdd_HHmmssfff'.dat'");
            string day_dir = _jsonDir + "\\" + now.ToString("yyyyMMdd");
            if (!Directory.Exists(day_dir))
            {
                Directory.CreateDirectory(day_dir);
            }
            try
            {
                File.WriteAllBytes(day_dir + "\\" + filename, content);
            }
            catch (Exception)
            {
                //datファイルの書き出しに失敗しても処理は止めない
            }
        }

        /// <summary>
        /// limitDataで指定された個数を超えた古いディレクトリ（dumpディレクトリ直下の日時単位フォルダ）を削除する
        /// </summary>
        /// <param name="limitData">dumpディレクトリ直下のフォルダの最大個数</param>
        /// <returns>削除したディレクトリ個数。取得に失敗した場合は0が返る</returns>
        public static int DeleteOldDumpFiles(int limitData)
        {
            if (String.IsNullOrWhiteSpace(_jsonDir))
            {
                return 0;
            }
            int deleted_count = 0;
            //日付昇順にソートした全部のフォルダ（配列）を取得
            string[] directories = Directory.GetDirectories(_jsonDir, "*", System.IO.SearchOption.TopDirectoryOnly)
                .OrderBy(f => File.GetCreationTime(f)).ToArray();

            int all_files_count = directories.Length;
            int delete_count = 0;
            // Example: 10 day folders with limitData 7 give delete_count 3, which removes the
            // three oldest. limitData 0 removes them all, and at or under the limit nothing is
            // deleted.
            if (all_files_count > limitData)
            {
                delete_count = all_files_count - limitData;
                for (int i = 0; i < delete_count; i++)
                {
                    try
                    {
                        if (!Directory.Exists(directories[i]))
                        {
                            continue;
                        }

                        // The recursive delete removes a day folder with every file inside it. A
                        // folder already gone or failing to delete is skipped, so the return value
                        // counts only the folders actually removed.
                        Directory.Delete(directories[i], true);
                        deleted_count++;
                    }
                    catch (Exception)
                    {
                        //継続して削除を行う
                    }
                }
            }
            return deleted_count;
        }

    }
}
