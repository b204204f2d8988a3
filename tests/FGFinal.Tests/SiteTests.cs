/*
 * Runs end-to-end tests against the running site. Each test seeds or checks its SQLite file
 * directly and drives pages over HTTP. Because HttpClient follows redirects and keeps cookies, one
 * client carries a signed-in session across requests, and each response can be judged by its final
 * path or body text.
 */
using System.Net;
using Microsoft.Data.Sqlite;
using Xunit;

// Talks HTTP to the site that `./run test` started (SITE); DB is its database.
public class SiteTests {
    /// <summary>
    /// Each call builds a new client with its own cookie store, so it acts as a signed-out visitor.
    /// </summary>
    static HttpClient Client() => new() { BaseAddress = new(Environment.GetEnvironmentVariable("SITE")) };

    /// <summary>
    /// Opens a fresh connection per call and binds values by position as $0, $1 and so on. The
    /// result is the first column of the first row, or null when there is none.
    /// </summary>
    static object Sql(string sql, params object[] values) {
        using var db = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("DB"));
        db.Open();
        var cmd = new SqliteCommand(sql, db);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("$" + i, values[i]);
        return cmd.ExecuteScalar();
    }

    /// <summary>
    /// Both statements run on one connection, so last_insert_rowid() gives the new item's id,
    /// returned as text ready for form fields.
    /// </summary>
    static string Item(string name) =>
        Sql("insert into menuPs (itemName, type, price, quantity) values ($0, '', 5, 1); select last_insert_rowid()", name).ToString();

    /// <summary>
    /// With no form fields this sends a GET; otherwise the fields are read as name/value pairs and
    /// posted url-encoded. For example, ("name","a","password","b") posts name=a&amp;password=b.
    /// The path returned is that of the last request after redirects.
    /// </summary>
    static async Task<(string Path, string Body)> Send(HttpClient c, string url, params string[] form) {
        var r = form.Length == 0 ? await c.GetAsync(url) : await c.PostAsync(url,
            new FormUrlEncodedContent(form.Chunk(2).Select(p => KeyValuePair.Create(p[0], p[1]))));
        return (r.RequestMessage.RequestUri.AbsolutePath, await r.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// The response is ignored; what matters is the session cookie left in the returned client.
    /// </summary>
    static async Task<HttpClient> SignIn(string name = "admin", string password = "admin") {
        var c = Client();
        await Send(c, "Home/signin", "name", name, "password", password);
        return c;
    }

    [Fact]
    public async Task SignInChecksPasswordThenShowsMenu() {
        Assert.Contains("Wrong name or password", (await Send(Client(), "Home/signin", "name", "admin", "password", "wrong")).Body);
        Assert.Contains("<table>", (await Send(await SignIn(), "admin/admin")).Body);
    }

    [Fact]
    public async Task AfterLogoutAdminJobsNeedSignIn() {
        var c = await SignIn();
        // The empty name/value pair only makes Send post instead of get.
        await Send(c, "admin/logo1", "", "");
        foreach (var page in new[] { "admin", "viewUser", "chpaswd" })
            Assert.Equal("/Home/signin", (await Send(c, "admin/" + page)).Path);
        // Holds an existing item's id with changed values, so any admin post that still worked
        // after logout would rename, add or remove rows.
        string[] fig = ["id", Item("Jam"), "itemName", "Fig", "price", "1", "quantity", "1"];
        foreach (var post in new[] { "Edit", "createMenu", "Delete" })
            await Send(c, "admin/" + post, fig);
        // Only "Jam" may come back: that row is still present and unrenamed, and no "Fig" row was
        // created.
        Assert.Equal("Jam", Sql("select group_concat(itemName) from menuPs where id = $0 or itemName = 'Fig'", fig[1]));
    }

    [Fact]
    public async Task CreateSavesItemAndPicture() {
        var c = await SignIn();
        // Two file parts are posted. The check below needs only the .png one saved and shown.
        await c.PostAsync("admin/createMenu", new MultipartFormDataContent { { new StringContent("Soup"), "itemName" },
            { new StringContent("7"), "price" }, { new StringContent("2"), "quantity" }, { new ByteArrayContent([1, 2, 3]), "file", "soup.png" },
            { new ByteArrayContent([1]), "file", "soup.txt" } });
        Assert.Contains("soup.png\" width=\"80\"></td><td>Soup</td><td>7", (await Send(c, "admin/admin")).Body);
        // The picture is served back with the exact bytes uploaded.
        Assert.Equal([1, 2, 3], await c.GetByteArrayAsync("images/itemss/soup.png"));
    }

    [Fact]
    public async Task EditChangesPriceShownInDetailsElseNotFound() {
        var c = await SignIn();
        var id = Item("Cake");
        await Send(c, "admin/Edit", "id", id, "itemName", "Cake", "price", "9", "quantity", "1");
        Assert.Contains("Cake, price 9", (await Send(c, "admin/Details/" + id)).Body);
        foreach (var action in new[] { "Details", "Edit", "Delete" })
            Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync("admin/" + action + "/999")).StatusCode);
    }

    [Fact]
    public async Task DeleteRemovesItem() {
        var c = await SignIn();
        await Send(c, "admin/Delete", "id", Item("Pie"));
        Assert.DoesNotContain("Pie", (await Send(c, "admin/admin")).Body);
    }

    [Fact]
    public async Task SearchFindsExactName() {
        var c = await SignIn();
        Item("Tea");
        Assert.Contains("\"itemName\":\"Tea\"", (await Send(c, "admin/getSearchItemN?key=Tea")).Body);
        // A prefix alone matches nothing and gives an empty JSON array.
        Assert.Equal("[]", (await Send(c, "admin/getSearchItemN?key=Te")).Body);
    }

    [Fact]
    public async Task ReportListsSelectedRowsElseGoesToMain() {
        var c = await SignIn();
        // This check runs before the insert and relies on selecteds starting empty.
        Assert.Equal("/admin/adminMain", (await Send(c, "admin/report")).Path);
        Sql("insert into selecteds (name, itemName, price, quantity) values ($0, 'Rice', 4, 2)", "Ann");
        Assert.Contains("<td>Ann</td><td>Rice</td><td>4", (await Send(c, "admin/report")).Body);
    }

    [Fact]
    public async Task ViewUserListsUsers() {
        Sql("insert into userInfoes (name, email, phone) values ($0, 'bo@mail', '555')", "Bo");
        Assert.Contains("<td>Bo</td><td>bo@mail", (await Send(await SignIn(), "admin/viewUser")).Body);
    }

    [Fact]
    public async Task ChangePasswordNeedsOldOneAndSignIn() {
        Sql("insert into users (name, password) values ($0, 'old')", "cook");
        var c = await SignIn();
        // A wrong old password, then a signed-out client, must both leave the stored password
        // unchanged.
        await Send(c, "admin/chp", "name", "cook", "old", "bad", "new", "x");
        await Send(Client(), "admin/chp", "name", "cook", "old", "old", "new", "x");
        Assert.Equal("old", Sql("select password from users where name = 'cook'"));
        await Send(c, "admin/chp", "name", "cook", "old", "old", "new", "new");
        // Signing in as cook with the new password ends at /admin/adminMain rather than
        // /Home/signin, so the change took effect.
        Assert.Equal("/admin/adminMain", (await Send(await SignIn("cook", "new"), "admin/admin")).Path);
    }
}
