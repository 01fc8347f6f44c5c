/*
 * Exercises IDataCache from an admin page. One action stores a sample EDeliveryDetails and
 * CompanyValidate, another reads each type back as indented JSON or as a not-in-cache note, and a
 * third clears the cache. Items are stored and looked up by their type alone, with no key passed.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Infrastructure;
using My.Shared.Infrastructure;
using My.Shared.Models;
using System.Text.Json;

namespace My.AppMain.Pages.Admin
{
	public class TestDataCacheBase: ComponentBase
	{
		#region Injects
		[Inject]
		protected IDataCache? DataCache { get; set; }
        #endregion

		#region Protected Properties
		protected string? json {get;set;}
		#endregion

		#region Protected Methods
		protected async Task AddItemToCache()
		{
			EDeliveryDetails edd = new EDeliveryDetails()
			{
				HasPendingEdelivery = true,
				HasEdeliveryEDEL = true,
				HasEdeliveryEFT = true,
				EnvelopeID = "envId",
				PolicyID = "policyId",
			};

			await DataCache!.AddOrUpdateAsync(edd);

			CompanyValidate cv = new CompanyValidate
			{
				CompanyName = "co name",
				TaxpayerID = "tax id",
				PostalCode = "12345",
				Email = "email@email.com"
			};

			await DataCache!.AddOrUpdateAsync(cv);
		}

		protected async void GetCacheItem()
		{
            if (await DataCache!.ExistsAsync<EDeliveryDetails>())
            {
                var item = await DataCache!.GetAsync<EDeliveryDetails>();
				json = JsonSerializer.Serialize(item, new JsonSerializerOptions { WriteIndented = true });
            }
			else
			{
				json = "EDeliveryDetails is not in cache";
			}
			// Blank lines separate the two reports inside the single json string.
			json += "\n\n";
            if (await DataCache!.ExistsAsync<CompanyValidate>())
            {
                var item = await DataCache!.GetAsync<CompanyValidate>();
                json += JsonSerializer.Serialize(item, new JsonSerializerOptions { WriteIndented = true });
            }
            else
            {
                json += "CompanyValidate is not in cache";
            }
			// Renders again once both lookups have finished, since a void-returning handler gives
			// the framework nothing to await.
			StateHasChanged();
        }

		protected async void RemoveAllCacheItems()
		{
			await DataCache!.RemoveAllAsync();
		}
        #endregion
    }
}
