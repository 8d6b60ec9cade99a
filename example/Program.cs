using net.xBei.Filters;
using net.xBei.WebApi.Configurations;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddAutoLoadConfigurations(builder.Configuration);
// The filter's Data is an array of value tuples, whose items System.Text.Json writes only with IncludeFields.
builder.Services.AddControllers(o => o.Filters.Add<ValidationFilter>())
    .AddJsonOptions(o => o.JsonSerializerOptions.IncludeFields = true);
var app = builder.Build();
app.MapControllers();
app.Run();
