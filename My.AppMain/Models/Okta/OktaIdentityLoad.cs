/*
 * Holds the injected data cache in a read-only property set once by the constructor.
 */
using Microsoft.AspNetCore.Components.Authorization;
using My.AppMain.Infrastructure;
using System.Security.Claims;

namespace My.AppMain.Models.Okta;
public class OktaIdentityLoad
{
    private IDataCache DataCache { get; }
    public OktaIdentityLoad(IDataCache _dataCache)
    {
        DataCache = _dataCache;
    }
}
