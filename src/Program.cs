// This host maps only the root route, so the controllers in this project are not reached through
// this entry point as shown.
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
app.MapGet("/", () => "Hello World!");
app.Run();
