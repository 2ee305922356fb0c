using GALREVAN.Framework.ApiUtils.Extensions;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.ImportExportBusiness;
using GALREVAN.WidgetMng.ImportExportBusiness.ModuleDefinitions;
using GALREVAN.WidgetMng.ImportExportBusiness.PageContents;
using GALREVAN.WidgetMng.ImportExportBusiness.PageContentTemplates;
using Hangfire;
using Microsoft.EntityFrameworkCore;

// This host maps the root route and the import/export controllers, whose background jobs run on
// the Hangfire server started here.
var builder = WebApplication.CreateBuilder(args);
// The export actions take an empty body as a query model of null.
builder.Services.AddControllers(options => options.AllowEmptyInputInBodyModelBinding = true);
builder.Services.AddApiVersioning().AddMvc();
builder.Services.AddHangfire(configuration => configuration.UseInMemoryStorage());
builder.Services.AddHangfireServer();
builder.Services.AddDbContext<WidgetMngDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("WidgetMng")));
builder.Services.AddHttpRequestHelper();
builder.Services.AddScoped<ILayoutImportExportService, LayoutImportExportService>();
builder.Services.AddScoped<IModuleDefinitionImportExportService, ModuleDefinitionImportExportService>();
builder.Services.AddScoped<IPageContentImportExportService, PageContentImportExportService>();
builder.Services.AddScoped<IPageContentTemplateImportExportService, PageContentTemplateImportExportService>();
builder.Services.AddScoped<IPortalNavigationImportExportService, PortalNavigationImportExportService>();
var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
	scope.ServiceProvider.GetRequiredService<WidgetMngDbContext>().Database.EnsureCreated();
}
app.MapGet("/", () => "Hello World!");
app.MapControllers();
app.Run();
