/*
 * Renders a list of FAQ items and expands or collapses one by flipping IsExpanded on the item
 * itself. The open state therefore lives in the objects the parent passes in.
 */
using Microsoft.AspNetCore.Components;
using My.AppMain.Models;
using System.Collections.Generic;

namespace My.AppMain.Components
{  
    public class FaqAccordionBase : ComponentBase
    {  
        [Parameter]
        public IEnumerable<FAQItem> FaqItems { get; set; } = default!;
        [Inject]protected IGlobalVariables GlobalVariables {get; set;} = default!;
        protected void ToggleFAQ(FAQItem faq)
        {
            faq.IsExpanded = !faq.IsExpanded;
        }

        
    }

    
    
}
