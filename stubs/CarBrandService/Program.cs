// Stand-in for the car brand service: keeps brands in memory, answers the routes that
// CarBrandsServiceClient calls and writes one line for each request to the console.
using GALREVAN.Dictionary.CarBrands.Apis.Models;
using GALREVAN.Framework.Common.Responses;

var builder = WebApplication.CreateBuilder(args);
// Only the framework's warnings, so that the request lines stay readable.
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var brands = new List<CarBrandResponseModel>();
var gate = new SemaphoreSlim(1);

app.Use(async (context, next) =>
{
    var request = context.Request;
    Console.WriteLine($"{request.Method} {request.Path}{request.QueryString} X-ApplicationId: {request.Headers["X-ApplicationId"]}"
        + $" Authorization: {request.Headers.Authorization} X-PublicKey: {request.Headers["X-PublicKey"]}");
    // One request at a time, so the list of brands is never changed by two at once.
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

IResult Reply(CarBrandResponseModel? brand, int status = StatusCodes.Status200OK) =>
    Results.Json(new ResponseObject<CarBrandResponseModel> { Data = brand }, statusCode: status);

// The status that refuses the model, or null where it can be stored for the brand with that id.
int? Refusal(CarBrandRequestModel model, Guid id) =>
    string.IsNullOrEmpty(model.Code) ? StatusCodes.Status400BadRequest
    : brands.Any(b => b.Code == model.Code && b.Id != id) ? StatusCodes.Status409Conflict
    : null;

var routes = app.MapGroup("/v1/car-brand");

routes.MapGet("", (int page, int size) => page < 1 || size < 1
    ? Results.Json(new ResponsePagination<CarBrandResponseModel>(), statusCode: StatusCodes.Status400BadRequest)
    : Results.Json(new ResponsePagination<CarBrandResponseModel> { Data = brands.Skip((page - 1) * size).Take(size).ToList() }));

routes.MapGet("/{id:guid}", (Guid id) => brands.Find(b => b.Id == id) is { } brand
    ? Reply(brand) : Reply(null, StatusCodes.Status404NotFound));

routes.MapGet("/by-code/{code}", (string code) => brands.Find(b => b.Code == code) is { } brand
    ? Reply(brand) : Reply(null, StatusCodes.Status404NotFound));

routes.MapPost("", (CarBrandRequestModel model) =>
{
    if (Refusal(model, Guid.Empty) is int status)
        return Reply(null, status);
    var brand = new CarBrandResponseModel { Id = Guid.NewGuid(), Code = model.Code, Name = model.Name };
    brands.Add(brand);
    return Reply(brand);
});

routes.MapPut("/{id:guid}", (Guid id, CarBrandRequestModel model) =>
{
    var brand = brands.Find(b => b.Id == id);
    if (brand == null)
        return Reply(null, StatusCodes.Status404NotFound);
    if (Refusal(model, id) is int status)
        return Reply(null, status);
    brand.Code = model.Code;
    brand.Name = model.Name;
    return Reply(brand);
});

routes.MapDelete("/{id:guid}", (Guid id) =>
{
    var brand = brands.Find(b => b.Id == id);
    if (brand == null)
        return Reply(null, StatusCodes.Status404NotFound);
    brands.Remove(brand);
    return Reply(brand);
});

app.Run();
