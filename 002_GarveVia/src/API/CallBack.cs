/*
 * Runs the license and registration exchange for one tool id and keeps its results in the
 * registry. The constructor accepts only one fixed passkey and then loads the stored email and
 * license key for that app id. PostRequest form-encodes those fields, the callback name, the
 * version and any extra pairs, posts them and reports timed progress while it waits.
 * SetRegResponse parses a key=value&... reply such as PostRequest returns, writes each value under
 * the returned tool's registry path and then stores encrypted verification strings.
 * ControlResponse maps a status code to user feedback. SetRegResponse writes user_email and
 * license_key to the registry but not to the fields, so AppInitialization must run again before
 * PostRequest sends the new values.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GarveVia.Auxiliary;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


using System.Windows.Markup;
using System.Windows.Documents;
using System.Reflection.Emit;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using Autodesk.AutoCAD.EditorInput;
using System.Diagnostics;

// - Post Data ----------------------------------------------------


namespace GarveVia.API
{
    public class CallBack
    {
        /// <summary>
        /// Kept only after the constructor check passes and sent as the first form field of every
        /// request.
        /// </summary>
        private readonly string _localpass;
        /// <summary>
        /// Sent as the version field, and fixed once the constructor has run.
        /// </summary>
        private string _sqlVersion;
        private readonly int _appId;
        /// <summary>
        /// Loaded by AppInitialization. It is null when the registry value is missing or is not a
        /// string, and FormEncode then sends it as an empty field.
        /// </summary>
        private string _email;
        private string _licenseKey;
        public CallBack(string localpass, int appId, string sqlVersion)
        {
            // The check runs before any field is set or the registry is read, so a rejected call
            // leaves no partly built instance.
            if (localpass != "localkey155454")
            { throw new UnauthorizedAccessException("Unauthorized access attempt detected."); }
            _localpass = localpass;
            _appId = appId;
            _sqlVersion = sqlVersion;
            // Reading the registry here means the instance holds the values that were stored at
            // construction time.
            AppInitialization();
        }


        private string Localpass => _localpass;
        private string Email => _email;
        private string LicenseKey => _licenseKey;
        public int AppId => _appId;
        public string Version => _sqlVersion;

        /// <summary>
        /// Public so callers can reload the email and key after SetRegResponse has rewritten them.
        /// </summary>
        public void AppInitialization()
        {
            // The `as string` cast yields null, not an exception, when the stored value has
            // another type.
            _email = RegistryUtil.GetReg(AppUtil.GetRegistryPath(_appId), "user_email") as string;
            _licenseKey = RegistryUtil.GetReg(AppUtil.GetRegistryPath(_appId), "license_key") as string;
        }

        /// <summary>
        /// 推送数据到1:当前用户数据库 2:当前工具数据库(授权系统)
        /// </summary>
        /// <param name="callReceiver">指定方法</param>
        /// <param name="reportReceiver">指定进度报告方法</param>
        /// <param name="parameters">添加参数</param>
        /// <returns></returns>
        public async Task<string> PostRequest(string callReceiver, System.IProgress<ReportFormat> reportReceiver, Dictionary<string, string> parameters = null)
        {
            // When offline no request is made and the literal "status=200" is returned. Passed to
            // SetRegResponse, that string has no tool_id, so it parses to the default 500.
            if (InternetManager.IsInternetConnectionAvailable())
            {
                // A new HttpClient is made for each call and disposed when the request finishes.
                using (HttpClient httpClient = new HttpClient())
                {
                    // Prepare the data to be sent
                    StringBuilder sb = new StringBuilder($"localpass={FormEncode(_localpass)}&act_email={FormEncode(_email)}&" + $"act_toolid={_appId}&" + $"act_licensekey={FormEncode(_licenseKey)}&" + $"callback={FormEncode(callReceiver)}&" + $"version={FormEncode(_sqlVersion)}");
                    // 添加额外的参数
                    if (parameters != null)
                    {
                        // Extra pairs come after the fixed fields, each key and value encoded. For
                        // example {"mode":"a b"} adds "&mode=a%20b". A key that matches a fixed
                        // field name is sent twice.
                        foreach (var parameter in parameters)
                        {
                            sb.Append($"&{FormEncode(parameter.Key)}={FormEncode(parameter.Value)}");
                        }
                    }

                    // The body is sent as UTF-8 form-urlencoded text, which matches the FormEncode
                    // escaping.
                    var content = new StringContent(sb.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded");
                    string serverUrl = InternetManager.ServerUrl("https://www.plugin-portal.example/wp-json/portal/user-data");

                    // The send, the progress reports, the status check and the read all sit in
                    // this try. Any failure comes back as a string starting with "Error: " and is
                    // never thrown, so callers must check the text.
                    try
                    {
                        // 启动异步请求
                        var responseTask = httpClient.PostAsync(serverUrl, content);
                        // 模拟进度更新
                        for (int i = 10; i <= 90; i += 10)
                        {
                            // Progress is timed, not measured: at most nine reports of 10 to 90
                            // about 100 ms apart. The loop stops early once the request has
                            // finished.
                            if (responseTask.IsCompleted)
                                break;

                            // A null reportReceiver throws here, and the catch turns that into an
                            // Error string.
                            reportReceiver.Report(new ReportFormat { Percent = i, Msg = "Process in progress. Please wait..." });
                            await Task.Delay(100); // 模拟延时
                        }

                        // 等待请求完成
                        var response = await responseTask;

                        // 任务完成，报告 100%
                        reportReceiver.Report(new ReportFormat { Percent = 100, Msg = "Process is successfully completed." });

                        // 短暂延迟，使 100% 完成动画能够显示
                        await Task.Delay(1000);

                        // The status is checked only after 100% and the one-second pause, so a
                        // failed HTTP status still shows completion before the Error string is
                        // returned.
                        response.EnsureSuccessStatusCode();
                        // The raw response body is returned unchanged for SetRegResponse or other
                        // callers to parse.
                        return await response.Content.ReadAsStringAsync();
                    }
                    catch (System.Exception ex)
                    {
                        return $"Error: {ex.Message}";
                    }
                }
            }
            else
            {
                return "status=200";
            }
        }

        /// <summary>
        /// Null or empty becomes an empty string. Other values are percent-encoded, so "a&amp;b=c"
        /// becomes "a%26b%3Dc" and cannot break the &amp; and = structure of the body.
        /// </summary>
        private static string FormEncode(string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
        }

        // - Common Method ---------------------------------------------------
        public string EncryptLicenseSubscription(int appId, string licenseKey, string subType, string subTime)
        {
            // AppId must be nonzero and all three strings non-null, otherwise nothing is written
            // and null is returned. SetRegResponse calls this even when the reply lacked some of
            // these fields.
            if (appId != 0 && licenseKey != null && subType != null && subTime != null)
            {
                // The fields are joined with '&' before AES encryption. For example appId 3, key
                // K1, type pro and time 30 give "3&K1&pro&30".
                string rawStr = $"{appId}&{licenseKey}&{subType}&{subTime}";
                string encryptStr = EncryptUtil.EncryptAES(rawStr);
                return (string)RegistryUtil.SetReg(AppUtil.GetRegistryPath(appId), "subscription_verification", encryptStr);
            }
            return null;
        }
        public string EncryptUserData(int appId, string email)
        {
            // This check is stricter than the subscription one: appId must be positive and the
            // email non-empty.
            if (appId > 0 && !string.IsNullOrEmpty(email))
            {
                // The string form of the drive C information goes into the encrypted value, which
                // ties the stored user verification to this machine.
                string driveSerial = DriveManager.GetDriveInfo("C").ToString();
                string rawStr = $"{appId}&{email}&{driveSerial}";
                string encryptStr = EncryptUtil.EncryptAES(rawStr);
                return (string)RegistryUtil.SetReg(AppUtil.GetRegistryPath(appId), "user_verification", encryptStr);

            }
            return null;
        }
        // - 设置注册设置 ---------------------------------------------------
        public int SetRegResponse(string response)
        {
            // The result stays 500 when the reply has no integer tool_id or no status key.
            int status = 500;
            int appId = 0;
            string actEmail = null;
            string licenseKey = null;
            String subType = null;
            string subTime = null;
            // 存储键值对
            var parameters = new Dictionary<string, string>();

            // 将响应按 "&" 分割
            var pairs = response.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries);

            // 分割每个键值对
            foreach (var pair in pairs)
            {
                // A limit of 2 keeps any later '=' in the value, so "a=b=c" gives key a and value
                // "b=c". Pairs without '=' are dropped, and values are not URL-decoded.
                var keyValue = pair.Split(new[] { "=" }, 2, StringSplitOptions.None); // 限制最大分割数
                if (keyValue.Length == 2)
                {
                    // Assigning through the indexer means a repeated key replaces the earlier
                    // value.
                    parameters[keyValue[0]] = keyValue[1]; // 绝对不会抛出键重复异常
                }
            }

            // 检查并赋值 parameters 到相应的变量,status,email,licenseKey,subType,subTime
            if (parameters.TryGetValue("tool_id", out var toolIdStr) && int.TryParse(toolIdStr, out appId))
            {
                // Every key is written under this tool's path. Nothing is written when tool_id is
                // missing or is not an integer.
                string registryPath = AppUtil.GetRegistryPath(appId);

                foreach (var kvp in parameters)
                {
                    string key = kvp.Key;
                    string value = kvp.Value;


                    switch (key)
                    {
                        case "status":
                            // A non-numeric status makes int.Parse throw out of this method, so
                            // the encryption steps after the loop do not run.
                            status = int.Parse(value);
                            RegistryUtil.SetReg(registryPath, key, value);
                            break;

                        case "user_email":
                            actEmail = value;
                            RegistryUtil.SetReg(registryPath, key, value);
                            break;

                        case "license_key":
                            licenseKey = value;
                            RegistryUtil.SetReg(registryPath, key, value);
                            break;

                        case "subscription_type":
                            subType = value;
                            RegistryUtil.SetReg(registryPath, key, value);
                            break;

                        case "subscription_time":
                            subTime = value;
                            RegistryUtil.SetReg(registryPath, key, value);
                            break;

                        // Each inner list's first element is cast to int and names another tool,
                        // and the second element becomes that tool's server_version. One reply can
                        // therefore update several tools. A first element that is not a boxed int
                        // throws InvalidCastException.
                        case "library_versions":
                            // 更新工具版本库存档
                            var listData = ToolKit.ParseStringToList(value);
                            if (listData is List<object> dataList)
                            {
                                foreach (var item in dataList)
                                {
                                    if (item is List<object> innerList)
                                    {
                                        string innerRegistryPath = AppUtil.GetRegistryPath((int)innerList[0]);
                                        RegistryUtil.SetReg(innerRegistryPath, "server_version", innerList[1].ToString());
                                    }
                                }
                            }
                            break;

                        case "library_resources":
                            //工具展示列表的封面图片
                            var resource = ToolKit.ParseStringToList(value);
                            if (resource is List<object> resourceList)
                            {
                                foreach (var item in resourceList)
                                {
                                    if (item is List<object> innerList)
                                    {
                                        string innerRegistryPath = AppUtil.GetRegistryPath((int)innerList[0]);
                                        // The id is removed from the parsed list, so the stored
                                        // resources hold only the remaining items. For example [5,
                                        // a, b] stores [a, b] under tool 5.
                                        innerList.RemoveAt(0);
                                        RegistryUtil.SetReg(innerRegistryPath, "resources", innerList);
                                    }
                                }
                            }
                            break;

                        default:
                            // Other keys, tool_id among them, are stored as received.
                            RegistryUtil.SetReg(registryPath, key, value);
                            break;
                    }
                }
            }

            // With appId 0 (no tool_id) or any missing field, this returns without writing.
            EncryptLicenseSubscription(appId, licenseKey, subType, subTime);
            //输出判断条件
            if (status == 10) { EncryptUserData(appId, actEmail); }
            return status;
        }

        // - 确定状态返回值的操作 ---------------------------------------------------
        /// <summary>
        /// Try control response code
        /// <para>无状态</para>
        /// <para>10:成功验证</para>
        /// <para>20:测试模式</para>
        /// <para>30:元素不存在</para>
        /// <para>40:元素已存在</para>
        /// <para>50:订阅已过期</para>
        /// <para>100:验证密钥已更改，已同步验证</para>
        /// <para>200:No Internet connection</para>
        /// <para>210:Server is not connected</para>
        /// </summary>
        /// <returns></returns>
        public int ControlResponse(int status, IProgress<ReportFormat> reportReceiver)
        {
            string msg;
            // Only 200 and 210 show a message box, and 50 and 55 send a progress report. The other
            // listed codes do nothing, and codes not listed fall through.
            switch (status)
            {
                //用户操作验证消息 verify_user_XXX
                case 10:
                    { }
                    break;

                case 11:
                    { }
                    break;

                case 12:
                    { }
                    break;


                case 15:
                    { }
                    break;

                case 16:
                    { }
                    break;

                case 17:
                    { }
                    break;

                case 18:
                    { }
                    break;

                case 20:
                    { }
                    break;

                //用户操作消息 registration_XXX
                case 30:
                    { }
                    break;

                case 40:
                    { }
                    break;

                //订阅当前时间消息 subscription_time
                case 50:
                    { reportReceiver.Report(new ReportFormat { Percent = 0, Msg = "Succefully" }); Task.Delay(1000); } break;

                // Shares the progress report used for 50.
                case 55:
                    { reportReceiver.Report(new ReportFormat { Percent = 0, Msg = "Succefully" }); Task.Delay(1000); } break;

                //结果供授权后，服务器消息
                case 60:
                    { }
                    break;

                case 70:
                    { }
                    break;

                case 80:
                    { }
                    break;

                //resources update
                case 90:
                    { }
                    break;

                case 100:
                    { }
                    break;

                case 120:
                    { }
                    break;

                // 200 is the status reported when there is no internet connection.
                case 200:
                    msg = $" No internet connection.!\n\n" + $"Connect to the internet and try again!";
                    // The message box is modal and blocks the calling thread until the user closes
                    // it.
                    System.Windows.Forms.MessageBox.Show(msg, "TorvaNex Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;

                case 210:
                    msg = $"TorvaNex is currently down for maintenance.\n" + $"We expect to be back in couple hours\n\n" + $"Thank you for your patience.";
                    System.Windows.Forms.MessageBox.Show(msg, "TorvaNex Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;


                //错误响应消息 error_200
                case 340:
                    { }
                    break;

                case 430:
                    { }
                    break;

                case 510:
                    { }
                    break;

                case 520:
                    { }
                    break;


                case 800:
                    { }
                    break;

                //Custom Application registration


                case 810:
                    { }
                    break;

                //Custom Application registration


                case 820:
                    { }
                    break;

                //Custom Application registration


                case 830:
                    { }
                    break;

                //Custom Application registration


                case 840:
                    { }
                    break;

            }
            // The status is returned unchanged, so the call can be chained with SetRegResponse's
            // result.
            return status;
        }

    }
}
