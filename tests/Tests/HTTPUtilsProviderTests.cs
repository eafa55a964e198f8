using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using HTTPUtils.Provider;
using HTTPUtils.Provider.Content;
using Xunit;

namespace Tests
{
    public class HTTPUtilsProviderTests
    {
        [Fact]
        public void UrlencodedPostDeliversTheBodyAndTheReplySynchronously()
        {
            using (var server = new TestServer("status=processed"))
            {
                var loader = new ContentLoader(server.Url("x"), RequestType.Just_POST, false);
                string reply = null;
                loader.completeLoad += (bytes, l) => reply = Encoding.UTF8.GetString(bytes);
                var prms = new Params();
                prms.addParam(new Param("email", "a b@c"));
                prms.addParam(new Param("lang", "english"));
                loader.Load(prms);
                Assert.Equal("status=processed", reply);
                Assert.Equal("email=a%20b%40c&lang=english", server.Bodies[0]);
                Assert.True(loader.IsLoad());
            }
        }

        [Fact]
        public void MultipartPostSendsTheFileAndReportsUploadProgress()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, new string('z', 1100));
            using (var server = new TestServer("ok"))
            {
                var loader = new ContentLoader(server.Url("up"), RequestType.MultiPart_POST, false);
                var progress = new List<long>();
                loader.progressUpload += (done, total) => { progress.Add(done); Assert.Equal(1100, total); };
                var prms = new Params();
                prms.addParam(new Param("title", "t"));
                prms.addParam(new FileParam("report", file));
                loader.Load(prms);
                Assert.Contains("name=\"title\";\r\n\r\nt\r\n", server.Bodies[0]);
                Assert.Contains("filename=\"" + Path.GetFileName(file) + "\"\r\n\r\n" + new string('z', 1100), server.Bodies[0]);
                Assert.Equal(new long[] { 512, 1024 }, progress);
            }
            File.Delete(file);
        }

        [Fact]
        public void AsyncLoadOfALongBodyRaisesStartProgressAndComplete()
        {
            using (var server = new TestServer(new string('a', 1600)))
            {
                var loader = new ContentLoader(server.Url("big"));
                var events = new List<string>();
                var done = new ManualResetEvent(false);
                loader.startLoad += total => events.Add("start " + total);
                loader.progressLoad += (loaded, total) => events.Add(loaded + "/" + total);
                loader.completeLoad += (bytes, l) => { events.Add("complete " + bytes.Length); done.Set(); };
                loader.Load();
                Assert.True(done.WaitOne(10000));
                Assert.Equal(new[] { "start 1600", "512/1600", "1024/1600", "1536/1600", "complete 1600" }, events);
            }
        }

        [Fact]
        public void RefusedConnectionRaisesCancelWithAConnectException()
        {
            var loader = new ContentLoader("http://127.0.0.1:" + TestServer.FreePort() + "/", RequestType.Just_POST, false);
            CancelLoadArgs args = null;
            bool completed = false;
            loader.cancel += (s, a) => args = a;
            loader.completeLoad += (b, l) => completed = true;
            loader.Load(new Params());
            Assert.False(completed);
            Assert.True(args.isError);
            Assert.False(args.isCancel);
            Assert.IsType<HTTPUtils.Exception.ConnectException>(args.exeption);
        }
    }
}
