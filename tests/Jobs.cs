/*
 * Runs the browser app through scripted touches and checks its screens and the addresses it
 * requests. A local HttpListener, set as the default proxy, answers every request and records each
 * requested URL. Use feeds the touches to Host.Main as console lines and captures its output, and
 * Screen keeps only the last screen after the final "----". The script prints pass or fail for
 * each job and returns the failure count as its exit code.
 */
#:project ../src/Browser.csproj
#:property PublishAot=false
// Each job as touches on the phone; a local server, set as the proxy, answers every address.
using System.Net;
using System.Text;

var requests = new List<string>();
var server = new HttpListener();
server.Prefixes.Add("http://*:8931/");
server.Start();
HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:8931");
// Every address gets the same small page, with a script that sets a variable, so the results do
// not depend on real sites.
_ = Task.Run(async () =>
{
    while (true)
    {
        var context = await server.GetContextAsync();
        requests.Add(context.Request.RawUrl!);
        context.Response.Close(Encoding.UTF8.GetBytes("<p>Hello my friend, the mystery is yours.</p> <script>my = 'my friend'</script>"), false);
    }
});

// Kept before Use redirects Console.Out, so Check still writes to the real console.
var console = Console.Out;
string Use(params string[] touches)
{
    var output = new StringWriter();
    Console.SetIn(new StringReader(string.Join("\n", touches)));
    Console.SetOut(output);
    Host.Main();
    return output.ToString();
}
string Screen(params string[] touches) => Use(touches).Split("----").Last();

int passed = 0, failed = 0;
void Check(string job, bool ok)
{
    console.WriteLine((ok ? "pass: " : "FAIL: ") + job);
    if (ok) passed++; else failed++;
}

string Page(string address) => $"\n[{address}]\n[Go]\n{address}\n";
string bing = Page("http://bing.com/"), pirate = "Ahoy me matey, th' mystery be yours. my = 'my friend'\n";
Check("start on the search page, in pirate talk", Screen().StartsWith(bing + pirate));
Check("a typed address replaces the old one", Screen("type txtURL example.com/news").StartsWith(Page("http://example.com/news") + pirate));
Use("type txtURL example.com/news", "tap btnGo");
// Two requests are expected for the same address: one from the Enter that the stub's Type raises,
// and one from Go.
Check("Go", requests.TakeLast(2).All(r => r == "http://example.com/news"));
Check("https kept", Screen("type txtURL https://secure.example.com/").StartsWith("\n[https://secure.example.com/]"));
Use("type txtURL pirate ships at 2.5 knots");
Check("words searched for", requests.Last() == "http://www.bing.com/search?q=pirate%20ships%20at%202.5%20knots");
Check("search", Screen("type txtURL example.com/news", "tap search").StartsWith(bing));
Check("pirate talk off", Screen("tap pirate talk").Contains("Hello my friend, the mystery is yours. my = 'my friend'\n(pirate talk: /Images/Off.png)"));
Check("pirate talk on", Screen("tap pirate talk", "tap pirate talk").Contains(pirate + "(pirate talk: /Images/On.png)"));
Check("about", Screen("tap about") == "\n[Rate this app]\n[More apps]\n\n");
Check("back key", Screen("type txtURL example.com/news", "tap about", "back") == Screen("type txtURL example.com/news"));
Check("About's background", Screen("type txtURL example.com/news", "tap about", "tap LayoutRoot").StartsWith(bing));
Check("rate", Use("tap about", "tap btnRate").Contains("\nStore: review of this app\n----"));
Check("more apps", Use("tap about", "tap btnMoreApps").Contains("\nStore: search for Sam Harlow\n"));

console.WriteLine($"{passed} passed, {failed} failed");
return failed;
