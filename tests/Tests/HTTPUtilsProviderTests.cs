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
            // The reply string is what the server returns to every request; the bodies it received
            // are kept in server.Bodies in arrival order.
            using (var server = new TestServer("status=processed"))
            {
                // With false as the last argument Load blocks, so the reply and the body are
                // checked right after it returns, with no wait.
                var loader = new ContentLoader(server.Url("x"), RequestType.Just_POST, false);
                string reply = null;
                loader.completeLoad += (bytes, l) => reply = Encoding.UTF8.GetString(bytes);
                var prms = new Params();
                prms.addParam(new Param("email", "a b@c"));
                prms.addParam(new Param("lang", "english"));
                loader.Load(prms);
                Assert.Equal("status=processed", reply);
                // Values are percent-encoded with a space as %20, not '+', and '@' as %40; pairs
                // are joined with '&' in the order they were added.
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
                // The total is the file's 1100 bytes only, not the whole multipart body.
                loader.progressUpload += (done, total) => { progress.Add(done); Assert.Equal(1100, total); };
                var prms = new Params();
                prms.addParam(new Param("title", "t"));
                prms.addParam(new Param("name", "J\u00fcrgen"));
                prms.addParam(new FileParam("report", file));
                loader.Load(prms);
                // Each text part's header ends in 'name="…";' and a blank line, then the value and
                // CRLF.
                Assert.Contains("name=\"title\";\r\n\r\nt\r\n", server.Bodies[0]);
                Assert.Contains("name=\"name\";\r\n\r\nJ\u00fcrgen\r\n", server.Bodies[0]);
                Assert.Contains("filename=\"" + Path.GetFileName(file) + "\"\r\n\r\n" + new string('z', 1100), server.Bodies[0]);
                // Progress comes in 512-byte steps and only for full steps: 1100 bytes give 512
                // and 1024, and the closing 1100 is never reported.
                Assert.Equal(new long[] { 512, 1024 }, progress);
            }
            File.Delete(file);
        }

        [Fact]
        public void AsyncLoadOfALongBodyRaisesStartProgressAndComplete()
        {
            using (var server = new TestServer(new string('a', 1600)))
            {
                // A loader built from the URL alone loads asynchronously, so the test waits on the
                // complete event.
                var loader = new ContentLoader(server.Url("big"));
                var events = new List<string>();
                var done = new ManualResetEvent(false);
                loader.startLoad += total => events.Add("start " + total);
                loader.progressLoad += (loaded, total) => events.Add(loaded + "/" + total);
                loader.completeLoad += (bytes, l) => { events.Add("complete " + bytes.Length); done.Set(); };
                loader.Load();
                Assert.True(done.WaitOne(10000));
                // startLoad comes first with the full length; for 1600 bytes progress is 512, 1024
                // and 1536, and the partial last step is not reported.
                Assert.Equal(new[] { "start 1600", "512/1600", "1024/1600", "1536/1600", "complete 1600" }, events);
            }
        }

        [Fact]
        public void ASecondAsyncLoadStopsTheFirstSoOnlyItsReplyArrives()
        {
            using (var server = new TestServer())
            {
                var firstAsked = new ManualResetEvent(false);
                var release = new ManualResetEvent(false);
                int asked = 0;
                // The first request is held until release is set, while any later request is
                // answered at once.
                server.Reply = (path, body) =>
                {
                    if (Interlocked.Increment(ref asked) > 1)
                        return "second";
                    firstAsked.Set();
                    release.WaitOne(5000);
                    return "first";
                };
                var loader = new ContentLoader(server.Url("slow"));
                var replies = new List<string>();
                var done = new ManualResetEvent(false);
                loader.completeLoad += (bytes, l) => { lock (replies) replies.Add(Encoding.UTF8.GetString(bytes)); done.Set(); };
                loader.Load();
                Assert.True(firstAsked.WaitOne(5000));
                // This second Load starts while the first request is still held by the server.
                loader.Load();
                Assert.True(done.WaitOne(5000));
                release.Set();
                // The pause gives a first reply time to reach the handler if the stopped load were
                // still going to deliver it.
                Thread.Sleep(500);
                lock (replies) Assert.Equal(new[] { "second" }, replies);
            }
        }

        [Fact]
        public void AnAsyncUploadOfAMissingFileEndsInAnErrorCancel()
        {
            using (var server = new TestServer("ok"))
            {
                // With true the upload is asynchronous, so the missing file is reported through
                // cancel, not thrown from Load.
                var loader = new ContentLoader(server.Url("up"), RequestType.MultiPart_POST, true);
                CancelLoadArgs args = null;
                var done = new ManualResetEvent(false);
                loader.cancel += (s, a) => { args = a; done.Set(); };
                var prms = new Params();
                prms.addParam(new FileParam("report", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
                loader.Load(prms);
                Assert.True(done.WaitOne(10000));
                Assert.True(args.isError);
                Assert.IsType<FileNotFoundException>(args.exeption);
            }
        }

        [Fact]
        public void RefusedConnectionRaisesCancelWithAConnectException()
        {
            // A free port has no listener, so the connection is refused.
            var loader = new ContentLoader("http://127.0.0.1:" + TestServer.FreePort() + "/", RequestType.Just_POST, false);
            CancelLoadArgs args = null;
            bool completed = false;
            loader.cancel += (s, a) => args = a;
            loader.completeLoad += (b, l) => completed = true;
            loader.Load(new Params());
            // A failed load raises cancel, marked as an error and not as a user cancel, and never
            // completeLoad.
            Assert.False(completed);
            Assert.True(args.isError);
            Assert.False(args.isCancel);
            Assert.IsType<HTTPUtils.Exception.ConnectException>(args.exeption);
        }
    }
}
