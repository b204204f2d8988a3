using System.Net;
using Microsoft.Data.Sqlite;
using Xunit;

// Talks HTTP to the site that `./run test` started (SITE); DB is its database.
public class SiteTests {
    static HttpClient Client() => new() { BaseAddress = new(Environment.GetEnvironmentVariable("SITE")) };

    static object Sql(string sql, params object[] values) {
        using var db = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("DB"));
        db.Open();
        var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("$" + i, values[i]);
        return cmd.ExecuteScalar();
    }

    static long Item(string name) =>
        (long)Sql("insert into menuPs (itemName, type, price, quantity) values ($0, '', 5, 1); select last_insert_rowid()", name);

    static async Task<(string Path, string Body)> Send(HttpClient c, string url, params string[] form) {
        var r = form.Length == 0 ? await c.GetAsync(url) : await c.PostAsync(url,
            new FormUrlEncodedContent(form.Chunk(2).Select(p => KeyValuePair.Create(p[0], p[1]))));
        return (r.RequestMessage.RequestUri.AbsolutePath, await r.Content.ReadAsStringAsync());
    }

    static async Task<HttpClient> SignIn(string name = "admin", string password = "admin") {
        var c = Client();
        await Send(c, "Home/signin", "name", name, "password", password);
        return c;
    }

    [Fact]
    public async Task AdminSignsInAndSeesMenu() {
        var (path, body) = await Send(await SignIn(), "admin/admin");
        Assert.Equal("/admin/admin", path);
        Assert.Contains("<table>", body);
    }

    [Fact]
    public async Task WrongPasswordStaysOnSignIn() {
        var (path, body) = await Send(Client(), "Home/signin", "name", "admin", "password", "wrong");
        Assert.Equal("/Home/signin", path);
        Assert.Contains("Wrong name or password", body);
    }

    [Fact]
    public async Task AdminPagesNeedSignIn() {
        Assert.Equal("/Home/signin", (await Send(Client(), "admin/admin")).Path);
    }

    [Fact]
    public async Task CreateSavesItemAndPicture() {
        var c = await SignIn();
        await c.PostAsync("admin/createMenu", new MultipartFormDataContent { { new StringContent("Soup"), "itemName" },
            { new StringContent("7"), "price" }, { new StringContent("2"), "quantity" }, { new ByteArrayContent([1, 2, 3]), "file", "soup.png" } });
        Assert.Contains("soup.png\" width=\"80\"></td><td>Soup</td><td>7", (await Send(c, "admin/admin")).Body);
        Assert.Equal([1, 2, 3], await c.GetByteArrayAsync("images/itemss/soup.png"));
    }

    [Fact]
    public async Task DetailsShowsItem() {
        Assert.Contains("Salad, price 5", (await Send(await SignIn(), "admin/Details/" + Item("Salad"))).Body);
    }

    [Fact]
    public async Task EditChangesPrice() {
        var c = await SignIn();
        var id = Item("Cake").ToString();
        await Send(c, "admin/Edit", "id", id, "type", "", "itemName", "Cake", "price", "9", "quantity", "1");
        Assert.Contains("Cake, price 9", (await Send(c, "admin/Details/" + id)).Body);
    }

    [Fact]
    public async Task DeleteRemovesItem() {
        var c = await SignIn();
        await Send(c, "admin/Delete", "id", Item("Pie").ToString());
        Assert.DoesNotContain("Pie", (await Send(c, "admin/admin")).Body);
    }

    [Fact]
    public async Task SearchFindsExactName() {
        var c = await SignIn();
        Item("Tea");
        Assert.Contains("\"itemName\":\"Tea\"", (await Send(c, "admin/getSearchItemN?key=Tea")).Body);
        Assert.Equal("[]", (await Send(c, "admin/getSearchItemN?key=Te")).Body);
    }

    [Fact]
    public async Task UnknownItemIsNotFound() {
        var c = await SignIn();
        foreach (var action in new[] { "Details", "Edit", "Delete" })
            Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync("admin/" + action + "/999")).StatusCode);
    }

    [Fact]
    public async Task ReportListsSelectedRowsElseGoesToMain() {
        var c = await SignIn();
        Sql("delete from selecteds");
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
    public async Task ChangePasswordNeedsOldOne() {
        Sql("insert into users (name, password) values ($0, 'old')", "cook");
        var c = await SignIn();
        await Send(c, "admin/chp", "name", "cook", "old", "bad", "new", "x");
        Assert.Equal("/Home/signin", (await Send(await SignIn("cook", "x"), "admin/admin")).Path);
        await Send(c, "admin/chp", "name", "cook", "old", "old", "new", "new");
        Assert.Equal("/Home/signin", (await Send(await SignIn("cook", "old"), "admin/admin")).Path);
        // not admin: sent on from the menu list
        Assert.Equal("/admin/adminMain", (await Send(await SignIn("cook", "new"), "admin/admin")).Path);
    }

    [Fact]
    public async Task LogoutEndsSession() {
        var c = await SignIn();
        await Send(c, "admin/logo1", "", "");
        Assert.Equal("/Home/signin", (await Send(c, "admin/admin")).Path);
    }
}
