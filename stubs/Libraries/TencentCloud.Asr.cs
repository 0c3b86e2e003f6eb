// Stand-in for TencentCloudSDK's speech recognition (ASR), which no registry here serves, and
// speech recognition cannot be had. A task reads the audio at its URL; when it can, the task is
// done (Status 2) with one result line in the service's form naming that file and its size; a URL
// it cannot read fails the task (Status 3).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using TencentCloud.Asr.V20190614.Models;
using TencentCloud.Common;
using TencentCloud.Common.Profile;

namespace TencentCloud.Common
{
    /// <summary>
    /// Unlike Tencent's service, the client ignores its credential, region and profile, and a task
    /// keeps only its Url. A task is never reported as waiting or running: each status query
    /// downloads the audio again, and an id this process never created fails with Status 3.
    /// </summary>
    public class Credential
    {
        public string SecretId { get; set; }
        public string SecretKey { get; set; }
    }

    public abstract class AbstractModel
    {
        public static string ToJsonString(AbstractModel model)
        {
            return JsonConvert.SerializeObject(model);
        }
    }
}

namespace TencentCloud.Common.Profile
{
    public class HttpProfile
    {
        public string Endpoint { get; set; }
    }

    public class ClientProfile
    {
        public HttpProfile HttpProfile { get; set; }
    }
}

namespace TencentCloud.Asr.V20190614
{
    public class AsrClient
    {
        // 任务id → 音频地址，所有客户端共用
        private static readonly ConcurrentDictionary<ulong, string> Tasks = new ConcurrentDictionary<ulong, string>();
        private static long _lastTaskId;

        public AsrClient(Credential credential, string region, ClientProfile profile)
        {
        }

        public CreateRecTaskResponse CreateRecTaskSync(CreateRecTaskRequest request)
        {
            ulong taskId = (ulong)Interlocked.Increment(ref _lastTaskId);
            Tasks[taskId] = request.Url;
            return new CreateRecTaskResponse { Data = new RecTask { TaskId = taskId } };
        }

        public DescribeTaskStatusResponse DescribeTaskStatusSync(DescribeTaskStatusRequest request)
        {
            RecTaskStatus status = new RecTaskStatus { TaskId = request.TaskId };
            try
            {
                string url = Tasks[request.TaskId];
                byte[] audio;
                using (WebClient client = new WebClient())
                {
                    audio = client.DownloadData(url);
                }
                status.Status = 2;
                status.Result = "[0:0.000,0:0.000]  " + Path.GetFileName(new Uri(url).LocalPath) + "（" + audio.Length + " 字节）\n";
            }
            catch (Exception ex)
            {
                status.Status = 3;
                status.ErrorMsg = ex.Message;
            }
            return new DescribeTaskStatusResponse { Data = status };
        }
    }
}

namespace TencentCloud.Asr.V20190614.Models
{
    public class CreateRecTaskRequest : AbstractModel
    {
        public string EngineModelType { get; set; }
        public long? ChannelNum { get; set; }
        public long? SpeakerDiarization { get; set; }
        public long? SpeakerNumber { get; set; }
        public long? ResTextFormat { get; set; }
        public long? SourceType { get; set; }
        public string Url { get; set; }
    }

    public class RecTask
    {
        public ulong TaskId { get; set; }
    }

    public class CreateRecTaskResponse : AbstractModel
    {
        public RecTask Data { get; set; }
    }

    public class DescribeTaskStatusRequest : AbstractModel
    {
        public ulong TaskId { get; set; }
    }

    public class RecTaskStatus
    {
        public ulong TaskId { get; set; }
        public long Status { get; set; }
        public string Result { get; set; }
        public string ErrorMsg { get; set; }
    }

    public class DescribeTaskStatusResponse : AbstractModel
    {
        public RecTaskStatus Data { get; set; }
    }
}
