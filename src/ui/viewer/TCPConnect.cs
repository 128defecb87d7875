/*
 * Talks to a server over a single TCP connection. ConnectSocket opens the client and its stream.
 * SendMessage writes one request as a pipe-separated UTF-8 line ending in CRLF. Receive polls the
 * stream until a reply starting with OK, ERROR or READY arrives or a timeout passes. SendMessage
 * and Receive use the stream set by ConnectSocket, so it must succeed first; otherwise their
 * exceptions are logged and they report false or NONE.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Threading;
using CytoDetectViewer.ui;
using log4net.Util;
using System.Collections.ObjectModel;
using CytoDetectViewer.common;
using CytoDetectViewer.ui.viewer;
using CytoDetectViewer.Properties;
using CytoDetectViewer.core.model;

namespace CytoDetectViewer.ui.viewer
{
    public class TCPConnect
    {
        /// <summary>
        /// Set by ConnectCallback when the connect attempt finishes; ConnectSocket waits on it.
        /// </summary>
        private ManualResetEvent _connect = new ManualResetEvent(false);
        private TcpClient tcp = null;
        private NetworkStream ns;

        /// <summary>
        /// Outcome of Receive; NONE covers both a timeout and an exception while reading.
        /// </summary>
        public enum ReceiveMessage
        {
            READY = 0,
            OK = 1,
            ERROR = 2,
            NONE = 3
        }

        /// <summary>
        /// 接続処理
        /// </summary>
        /// <param name="result"></param>
        private void ConnectCallback(IAsyncResult result)
        {
            // Signals that the attempt finished, whether or not it connected.
            _connect.Set();
        }

        /// <summary>
        /// 接続処理
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="portNum"></param>
        /// <returns></returns>
        public bool ConnectSocket(string ipAddress, int portNum)
        {
            bool ret = false;
            try
            {
                if (tcp != null)
                {
                    tcp.Close();
                    tcp = null;
                }

                //非同期で接続開始
                tcp = new TcpClient();
                tcp.BeginConnect(ipAddress, portNum, ConnectCallback, tcp);

                Logger.Instance.Info("UseServerIP" + ipAddress);

                //一定時間待機
                if (!_connect.WaitOne(100))
                {
                    //接続を中断
                    tcp.Close();
                    tcp = null;
                    // Throwing here sends the timeout through the same catch as other failures, so
                    // the caller only sees false.
                    throw new SocketException();
                }

                // Waits a further second before taking the stream, so every successful call takes
                // at least this long.
                System.Threading.Thread.Sleep(1000);

                //ネットワークストリームを取得
                ns = tcp.GetStream();

                //読み込みタイムアウト時間設定
                ns.ReadTimeout = 100;
                //書き込みタイムアウト時間設定
                ns.WriteTimeout = 100;


                ret = true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message, ex);

                // On failure tcp is left null and false is returned; a later call starts over with
                // a new client.
                tcp = null;
            }

            return ret;
        }

        /// <summary>
        /// メッセージ送信
        /// </summary>
        /// <param name="analyzeFolderName"></param>
        /// <param name="imageTableData"></param>
        /// <param name="modelParameter"></param>
        /// <param name="accuracy"></param>
        /// <param name="organName"></param>
        /// <param name="stainName"></param>
        /// <returns></returns>
        public bool SendMessage(string analyzeFolderName, ImageTableData imageTableData, ModelParameter modelParameter, double accuracy, string organName, string stainName)
        {
            bool ret = false;
            try
            {
                // Example: folder name run1 and a DirectoryName ending in img01 give /run1/img01/;
                // Path.GetFileName takes the last segment of the directory path.
                string strFolderPath = "/" + analyzeFolderName + "/" + Path.GetFileName(imageTableData.DirectoryName) + "/";
                // The message begins with a separator, because every AddMessage puts its pipes
                // before the value. The first three fields all carry the folder path.
                string strMessage = string.Empty;

                // Request
                AddMessage(ref strMessage, strFolderPath, 1);       // Request

                // Request_ID
                AddMessage(ref strMessage, strFolderPath, 1);       // Request_ID
                // Image_ID
                AddMessage(ref strMessage, strFolderPath, 1);       // Image_ID

                // File_In
                AddMessage(ref strMessage, Settings.Default.ServerSystemPath, 1);  // File_In

                // File_Out
                AddMessage(ref strMessage, imageTableData.FileName, 3);   // File_Out
                // Stain
                AddMessage(ref strMessage, stainName, 1);        // Stain
                // Tissue
                AddMessage(ref strMessage, organName, 1);         // Tissue
                // Calib
                AddMessage(ref strMessage, accuracy.ToString(), 1); // Calib

                // output Material
                AddMessage(ref strMessage, modelParameter.ModelName, 3);   // output Material
                // output HPModel
                AddMessage(ref strMessage, modelParameter.HPModelName, 1);   // output HPModelClass
                // output File_Meanimage
                if (string.IsNullOrEmpty(modelParameter.MeanImageFileName))
                {
                    // An empty or null name falls back to a fixed file name.
                    AddMessage(ref strMessage, "mean_image.jpg", 1);
                }
                else
                {
                    AddMessage(ref strMessage, modelParameter.MeanImageFileName, 1);
                }
                // output Parameter15_1
                AddMessage(ref strMessage, modelParameter.TrimmingSelectIndex.ToString(), 1);
                // output GridInterval
                AddMessage(ref strMessage, modelParameter.GridInterval, 1);
                // output Parameter15_3
                AddMessage(ref strMessage, modelParameter.TargetCorrectionIndex.ToString(), 1);
                // output Included_Organ
                string includeOrgans = string.Empty;
                // Only checked entries are collected, and only when an organ name is given and the
                // list exists; otherwise the field is 0.
                int markingCount = 0;
                ObservableCollection<CheckCellData> checkCellDataList = new ObservableCollection<CheckCellData>();
                if (!string.IsNullOrEmpty(organName) && modelParameter.MarkingList != null)
                {
                    foreach (CheckCellData checkCellData in modelParameter.MarkingList)
                    {
                        if (checkCellData.Check)
                        {
                            markingCount++;
                            checkCellDataList.Add(checkCellData);
                        }
                    }
                }

                if (markingCount == 0)
                {
                    includeOrgans = "0";
                }
                else
                {
                    // Checked names are quoted, joined with commas and wrapped, so N and T give
                    // c("N","T"). The Substring drops the trailing comma, which is why this branch
                    // needs at least one entry.
                    includeOrgans = "c(";
                    foreach (CheckCellData checkCellData in checkCellDataList)
                    {
                        if (checkCellData.Check)
                        {
                            includeOrgans = includeOrgans + "\"" + checkCellData.CellName + "\",";
                        }
                    }
                    includeOrgans = includeOrgans.Substring(0, includeOrgans.Length - 1);
                    includeOrgans = includeOrgans + ")";
                }

                AddMessage(ref strMessage, includeOrgans, 1);
                // output Excluded_Organ
                string excludeOrgans = string.Empty;
                int excludeCount = 0;
                checkCellDataList = new ObservableCollection<CheckCellData>();
                // Built the same way as the included list, but from ExcludeList.
                if (!string.IsNullOrEmpty(organName) && modelParameter.ExcludeList != null)
                {
                    foreach (CheckCellData checkCellData in modelParameter.ExcludeList)
                    {
                        if (checkCellData.Check)
                        {
                            excludeCount++;
                            checkCellDataList.Add(checkCellData);
                        }
                    }
                }
                if (excludeCount == 0)
                {
                    excludeOrgans = "0";
                }
                else
                {
                    excludeOrgans = "c(";
                    foreach (CheckCellData checkCellData in checkCellDataList)
                    {
                        if (checkCellData.Check)
                        {
                            excludeOrgans = excludeOrgans + "\"" + checkCellData.CellName + "\",";
                        }
                    }
                    excludeOrgans = excludeOrgans.Substring(0, excludeOrgans.Length - 1);
                    excludeOrgans = excludeOrgans + ")";
                }
                AddMessage(ref strMessage, excludeOrgans, 1);
                // output WSI
                AddMessage(ref strMessage, modelParameter.Wsi, 1);  // output WSI
                // output Base_Param
                AddMessage(ref strMessage, modelParameter.ParamCutoff, 5);  // output Base_Param

                //Construct Parameter32_XX
                int intParamCount = 0;
                // prevNameChar is the name of the last filled slot. The gap to the next name gives
                // its count of separators, so each missing name leaves an empty field. Example:
                // names 1 then 3 give one pipe before the first value and two before the second,
                // which leaves slot 2 empty.
                char prevNameChar = '0';
                foreach (ParameterData data in modelParameter.ParameterList)
                {
                    char[] paramNameChars = data.No.ToCharArray();
                    // Only one-character names take part; longer or empty names are skipped.
                    if (paramNameChars.Length != 1)
                    {
                        continue;
                    }

                    // At the first letter after digit names, the slots up to 9 are padded with
                    // empty fields and counting restarts just below A, so A is the slot right
                    // after 9. Example: a last digit of 7 adds two separators, then A adds one
                    // more. A list that starts with a letter pads nine separators from 0.
                    if (paramNameChars[0] >= 'A' && prevNameChar < 'A')
                    {
                        // 数値モードから文字モードに変わる際、vacantを２スキップ
                        intParamCount = '9' - prevNameChar;
                        AddMessage(ref strMessage, string.Empty, intParamCount);
                        prevNameChar = '@';
                    }

                    // Names must come in ascending order. A name not above the previous one gives
                    // a count of zero or less, and AddMessage then adds no separator before the
                    // value.
                    intParamCount = paramNameChars[0] - prevNameChar;
                    AddMessage(ref strMessage, data.Value.ToString(), intParamCount);
                    prevNameChar = paramNameChars[0];
                }

                strMessage += "|";
                // ret is set before the write; if Write throws, for example past its 100 ms
                // timeout, the catch resets it to false.
                ret = true;

                // Encoded as UTF-8, so non-ASCII names go out as multi-byte sequences.
                byte[] sendBytes = Encoding.UTF8.GetBytes(strMessage + "\r\n");
                ns.Write(sendBytes, 0, sendBytes.Length);
            }
            catch (Exception exception)
            {
                ret = false;
                Logger.Instance.Error(exception.Message, exception);
            }

            return ret;
        }

        /// <summary>
        /// 切断処理
        /// </summary>
        public void Close()
        {
            // After Close, ConnectSocket must be called again before SendMessage or Receive can
            // succeed.
            if (tcp != null)
            {
                tcp.Close();
            }
        }

        /// <summary>
        /// メッセージ作成
        /// </summary>
        /// <param name="source"></param>
        /// <param name="message"></param>
        /// <param name="vacantNum"></param>
        private void AddMessage(ref string source, string message, int vacantNum)
        {
            //前のスペース部分を编集
            for (int i = 0; i < vacantNum; i++)
            {
                // Adds vacantNum separators and then the value, so a count of 1 starts the next
                // field and each extra count leaves one empty field. A count of 0 or less appends
                // the value with no separator. Example: appending x to |a with count 3 gives
                // |a|||x.
                source = source + "|";
            }

            //メッセージを追加
            source = source + message;
        }

        /// <summary>
        /// メッセージ受信
        /// 受信出来なかった場合はNONE
        /// </summary>
        /// <param name="readTimeout"></param>
        /// <returns></returns>
        public ReceiveMessage Receive(int readTimeout)
        {
            ReceiveMessage receiveMessage = ReceiveMessage.NONE;
            try
            {
                //受信データ
                byte[] resBytes = new byte[256];
                //受信文字数
                Int32 resSize = 0;
                bool endFlag = false;

                //受信用のメモリストリーム
                MemoryStream ms = new MemoryStream();
                //受信用Encoding
                System.Text.Encoding enc = System.Text.Encoding.UTF8;

                //受信開始
                Stopwatch sw = new Stopwatch();
                sw.Start();

                // The loop goes on while more data is waiting, even after a match, so trailing
                // bytes are drained. It stops once a reply has been matched and the stream is
                // empty.
                do
                {
                    // The deadline is checked at the top of each pass; polling goes on until a
                    // reply is recognised or readTimeout milliseconds pass.
                    if (sw.Elapsed.TotalMilliseconds > readTimeout)
                    {
                        receiveMessage = ReceiveMessage.NONE;
                        Logger.Instance.Warn("受信タイムアウト");
                        break;
                    }

                    //DataAvailableプロパティを使用して
                    //受信データがあるか確認
                    if (ns.DataAvailable)
                    {
                        //受信
                        resSize = ns.Read(resBytes, 0, resBytes.Length);
                        //受信したデータを蓄える
                        if (ms.CanRead)
                        {
                            ms.Write(resBytes, 0, resSize);
                        }

                        if (resBytes.Length > 1)
                        {
                            // The whole 256-byte buffer is decoded as ASCII and only its start is
                            // matched. A reply counts once a read begins with OK, ERROR or READY,
                            // and bytes left over from an earlier, longer read do not affect the
                            // match.
                            string reply = Encoding.ASCII.GetString(resBytes);

                            if (reply.StartsWith("OK"))
                            {
                                receiveMessage = ReceiveMessage.OK;
                                endFlag = true;
                            }
                            else if (reply.StartsWith("ERROR"))
                            {
                                receiveMessage = ReceiveMessage.ERROR;
                                endFlag = true;
                            }
                            else if (reply.StartsWith("READY"))
                            {
                                receiveMessage = ReceiveMessage.READY;
                                endFlag = true;
                            }
                        }
                    }

                } while (ns.DataAvailable || endFlag != true);

                //受信したデータを文字列に変換
                string resMsg = enc.GetString(ms.GetBuffer(), 0, (Int32)ms.Length);
            }
            catch(Exception e)
            {
                Logger.Instance.Error(e.Message, e);
            }
            return receiveMessage;
        }
    }
}
