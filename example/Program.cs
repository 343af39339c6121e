// The library's example: runs each call of the car brands client, for one application id,
// against the service that appsettings.json points at, and prints what the client returned.
using GALREVAN.Dictionary.CarBrands.Apis.Models;
using GALREVAN.Dictionary.CarBrands.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

if (args.Length != 2)
{
    Console.WriteLine("usage: dotnet run --project example -- <code> <name>");
    return 1;
}

// Every call sends this application id; the client reads a settings section named by the id if one
// exists and otherwise the CarBrandServiceSettings section.
var applicationId = Guid.Parse("3b8f4c1e-2d7a-4e5b-9c6f-0a1b2c3d4e5f");
var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
var services = new ServiceCollection().AddSingleton<IConfiguration>(configuration);
services.RegisterCarBrandsClientComponents(configuration);
using var scope = services.BuildServiceProvider().CreateScope();
var client = scope.ServiceProvider.GetRequiredService<ICarBrandsServiceClient>();

void Print(string call, object? result) => Console.WriteLine($"{call}: {JsonConvert.SerializeObject(result)}");

var created = await client.CreateCarBrand(applicationId, new CarBrandRequestModel { Code = args[0], Name = args[1] });
Print("create", created);
if (created?.Data == null)
    return 1;
var id = created.Data.Id;
Print("find by id", await client.FindCarBrand(applicationId, id));
Print("find by code", await client.FindCarBrand(applicationId, args[0]));
Print("update", await client.UpdateCarBrand(applicationId, id, new CarBrandRequestModel { Code = args[0], Name = args[1] + " (renamed)" }));
Print("list page 1", await client.GetCarBrands(applicationId, 1));
Print("delete", await client.DeleteCarBrand(applicationId, id));
// The brand was just deleted, so the service answers 404 and this line prints null.
Print("find by id", await client.FindCarBrand(applicationId, id));
return 0;
