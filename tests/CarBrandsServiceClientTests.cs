using System.Net.Http.Headers;
using GALREVAN.Dictionary.CarBrands.Apis.Models;
using GALREVAN.Dictionary.CarBrands.Client;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Dictionary.CarBrands.Client.Tests;

/// <summary>
/// Each test runs the client, registered as a program registers it, against a stand-in service of
/// its own on a free loopback port.
/// </summary>
public class CarBrandsServiceClientTests : IDisposable
{
    /// <summary>
    /// Nothing is expected to listen on port 1, so a call sent here fails with
    /// HttpRequestException.
    /// </summary>
    const string ClosedPort = "http://127.0.0.1:1";
    readonly WebApplicationFactory<Program> service = new();
    readonly string url;
    readonly Guid app = Guid.NewGuid();

    public CarBrandsServiceClientTests()
    {
        // Port 0 lets Kestrel choose a free port; the real address is known only after
        // StartServer.
        service.UseKestrel(0);
        service.StartServer();
        url = service.ClientOptions.BaseAddress.ToString().TrimEnd('/');
    }

    public void Dispose() => service.Dispose();

    /// <summary>
    /// Registers the client just as a program does, with only the given settings, and resolves it
    /// from a scope.
    /// </summary>
    static ICarBrandsServiceClient Client(Dictionary<string, string?> settings)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        var services = new ServiceCollection().AddSingleton<IConfiguration>(configuration);
        return services.RegisterCarBrandsClientComponents(configuration).BuildServiceProvider()
            .CreateScope().ServiceProvider.GetRequiredService<ICarBrandsServiceClient>();
    }

    ICarBrandsServiceClient Client() => Client(new() { ["CarBrandServiceSettings:ServiceBaseUrl"] = url });

    static CarBrandRequestModel Brand(string code) => new() { Code = code, Name = code + " Motors" };

    /// <summary>
    /// Assumes the create succeeds; a null reply or null data surfaces as a NullReferenceException
    /// in the calling test.
    /// </summary>
    async Task<CarBrandResponseModel> Create(ICarBrandsServiceClient client, string code) =>
        (await client.CreateCarBrand(app, Brand(code)))!.Data!;

    [Fact]
    public async Task CreateReturnsTheNewBrand()
    {
        var created = (await Client().CreateCarBrand(app, Brand("ACME")))?.Data;

        Assert.NotNull(created);
        Assert.NotEqual(Guid.Empty, created.Id);
        Assert.Equal(("ACME", "ACME Motors"), (created.Code, created.Name));
    }

    [Fact]
    public async Task GetCarBrandsReturnsOnePageAtATime()
    {
        var client = Client();
        var first = await Create(client, "ONE");
        var second = await Create(client, "TWO");

        Assert.Equal(first.Id, Assert.Single((await client.GetCarBrands(app, 1, 1))!.Data!).Id);
        Assert.Equal(second.Id, Assert.Single((await client.GetCarBrands(app, 2, 1))!.Data!).Id);
    }

    [Fact]
    public async Task FindCarBrandById()
    {
        var client = Client();
        var brand = await Create(client, "ACME");

        Assert.Equal("ACME", (await client.FindCarBrand(app, brand.Id))?.Data?.Code);
    }

    [Fact]
    public async Task FindCarBrandByCode()
    {
        var client = Client();
        var brand = await Create(client, "ACME");

        Assert.Equal(brand.Id, (await client.FindCarBrand(app, "ACME"))?.Data?.Id);
    }

    [Fact]
    public async Task UpdateCarBrandReturnsTheChangedBrand()
    {
        var client = Client();
        var brand = await Create(client, "ACME");

        var updated = (await client.UpdateCarBrand(app, brand.Id, new() { Code = "ACME", Name = "Renamed" }))?.Data;

        Assert.Equal((brand.Id, "Renamed"), (updated?.Id, updated?.Name));
    }

    [Fact]
    public async Task DeleteCarBrandRemovesIt()
    {
        var client = Client();
        var brand = await Create(client, "ACME");

        Assert.Equal(brand.Id, (await client.DeleteCarBrand(app, brand.Id))?.Data?.Id);
        Assert.Null(await client.FindCarBrand(app, brand.Id));
    }

    [Fact]
    public async Task AReplyWithoutDataGivesNull()
    {
        var client = Client();
        await Create(client, "ACME");

        // Each reply carries no data: unknown id and code give 404, a second ACME gives 409 and
        // page 0 gives 400. The client returns null for all four instead of throwing.
        Assert.Null(await client.FindCarBrand(app, Guid.NewGuid()));
        Assert.Null(await client.FindCarBrand(app, "NONE"));
        Assert.Null(await client.CreateCarBrand(app, Brand("ACME")));
        Assert.Null(await client.GetCarBrands(app, 0));
    }

    [Fact]
    public async Task AnApplicationsOwnSectionIsUsedElseTheDefaultOne()
    {
        // The default section points at the closed port and this application's own section points
        // at the service.
        var client = Client(new()
        {
            ["CarBrandServiceSettings:ServiceBaseUrl"] = ClosedPort,
            [$"{app}:ServiceBaseUrl"] = url,
        });

        Assert.NotNull(await client.GetCarBrands(app));
        // An id with no section of its own falls back to the default one, whose closed port makes
        // the request fail.
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetCarBrands(Guid.NewGuid()));
    }

    [Fact]
    public async Task HeadersCarryTheApplicationAndItsCredentialsByPriority()
    {
        // The api id has all three credentials, basic has the basic and public keys, publicKey has
        // only the public key, and none has no credentials.
        Guid api = Guid.NewGuid(), basic = Guid.NewGuid(), publicKey = Guid.NewGuid(), none = Guid.NewGuid();
        var settings = new Dictionary<string, string?> { ["CarBrandServiceSettings:ServiceBaseUrl"] = url };
        foreach (var id in new[] { api, basic, publicKey, none })
            settings[$"{id}:ServiceBaseUrl"] = url;
        settings[$"{api}:APIKey"] = "api-key";
        settings[$"{api}:BasicAuthKey"] = settings[$"{basic}:BasicAuthKey"] = "Basic basic-key";
        settings[$"{api}:PublicKey"] = settings[$"{basic}:PublicKey"] = settings[$"{publicKey}:PublicKey"] = "public-key";
        var client = Client(settings);
        // The headers are read from the HttpClient's default headers, which keep what the last
        // call set.
        HttpRequestHeaders headers = ((CarBrandsServiceClient)client).Client.DefaultRequestHeaders;
        async Task<(string?, string?, string?)> Send(Guid id)
        {
            await client.GetCarBrands(id);
            string? Header(string name) => headers.TryGetValues(name, out var values) ? string.Join(",", values) : null;
            return (Header("X-ApplicationId"), Header("Authorization"), Header("X-PublicKey"));
        }

        Assert.Equal((publicKey.ToString(), "Bearer public-key", "public-key"), await Send(publicKey));
        // The API key wins over the other two credentials, and X-PublicKey is not sent.
        Assert.Equal((api.ToString(), "api-key", null), await Send(api));
        Assert.Equal((basic.ToString(), "Basic basic-key", null), await Send(basic));
        // This call sets both credential headers again, so the next check shows that an id without
        // credentials clears them rather than keeping the previous ones.
        await Send(publicKey);
        Assert.Equal((none.ToString(), null, null), await Send(none));
    }
}
