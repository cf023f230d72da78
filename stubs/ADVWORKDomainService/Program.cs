// Stand-in for the ADVWORKDomainService domain service and its database: the rows of customers.csv, whose header
// lists the data members in their serialized order, are kept in memory and spoken as DataContractSerializer XML.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

XNamespace service = "DomainServices";
XNamespace web = "http://schemas.datacontract.org/2004/07/AdventureWorksSL.Web";
string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "customers.csv"));
string[] members = lines[0].Split(',');
string[][] rows = lines.Skip(1).Select(line => line.Split(',')).ToArray();

WebApplication app = WebApplication.Create(args);
RouteGroupBuilder domainService = app.MapGroup("/AdventureWorksSL-Web-ADVWORKDomainService.svc");

domainService.MapGet("/GetCustomersWithAddress", () =>
{
    lock (rows)
    {
        XElement results = new XElement(service + "RootResults", rows.Select(row =>
            new XElement(web + "CustomerPresentationModel", members.Select((member, i) => new XElement(web + member, row[i])))));
        return Results.Text(new XElement(service + "QueryResultOfCustomerPresentationModel", results).ToString(), "application/xml");
    }
});

// Each entry is an update: the row is found by the original entity's CustomerID and AddressID.
domainService.MapPost("/SubmitChanges", async (HttpRequest request) =>
{
    XElement changeSet = await XElement.LoadAsync(request.Body, LoadOptions.None, default);
    lock (rows)
    {
        foreach (XElement entry in changeSet.Elements())
        {
            XElement original = entry.Element(service + "OriginalEntity");
            XElement entity = entry.Element(service + "Entity");
            string[] row = rows.First(r => new[] { "CustomerID", "AddressID" }.All(key => r[Array.IndexOf(members, key)] == (string)original.Element(web + key)));
            for (int i = 0; i < members.Length; i++)
            {
                row[i] = (string)entity.Element(web + members[i]);
            }
        }
    }
    return Results.Text(changeSet.ToString(), "application/xml");
});

app.Run();
