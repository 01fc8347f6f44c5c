/*
 * Finds a client's paperless option, the one with option code "EBIL", in a list of processing
 * options. When the list has no such option, it returns a new option for the given client that is
 * not opted in.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using My.Shared.Models;
using My.AppMain.Infrastructure;
using My.AppMain.Models;
using BlazorApplicationInsights.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Interfaces;
using My.AppMain.Services;
using p = My.AppMain.Components;

namespace My.AppMain.Pages;
public class PaperlessSetting : ComponentBase

{
    public ClientProcessingOption GetPaperlessSetting(string clientId, List<ClientProcessingOption> allOptions)
    {
        string PaperlessOptionCode = "EBIL";
        // If several options match, the first one wins; clientId is used only for the default.
        var processingOption = allOptions.Where(x => x.OptionCode == PaperlessOptionCode).FirstOrDefault();
            
        if (processingOption is not null)
        {
            return processingOption;
        }

        return new ClientProcessingOption()
        {
            ClientId = clientId,
            OptedIn = false,
            OptedValue = "",
            OptionCode = PaperlessOptionCode
        };
    }

}
