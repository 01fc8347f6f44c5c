/*
 * Declares a class with only an empty parameterless constructor, holding no state or behaviour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace My.AppMain;

public class RoutingConnector
{
    public RoutingConnector()
    {
    }
}
