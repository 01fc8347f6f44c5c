/*
 * Renders the scrollable terms-and-conditions block by building the render tree by hand rather
 * than from markup. Each render reads the current project, the company short and full names and,
 * for projects other than the isNorrivan one, the customer-service city and state from the
 * injected GlobalVariables. It interleaves those values with fixed legal text. Brand-specific
 * wording comes from paired branches, and each branch owns its own range of sequence numbers. The
 * static AddUppercase helper emits a styled element for the short name and uses three sequence
 * numbers per call, so each caller's next frame skips ahead by three.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using My.Shared.Infrastructure;

namespace My.AppMain.Components;

/// <summary>
/// Takes no parameters, so its output depends only on GlobalVariables. Two renders with the same
/// project, identity and contact data produce identical trees.
/// </summary>
public class RegistrationTerms : ComponentBase
{
    /// <summary>
    /// Holds all brand data for this component. The render dereferences CurrentProject,
    /// CorporateIdentity and ContactInfo directly, so a missing registration or a null
    /// CorporateIdentity or ContactInfo makes rendering throw.
    /// </summary>
    [Inject] protected IGlobalVariables GlobalVariables { get; set; }

    /// <summary>
    /// Every sequence number is a hard-coded literal. The numbers rise through the method and no
    /// two frames share one, so the Blazor diff can match each frame to its source position. New
    /// content needs numbers that keep this order, or everything after it must be renumbered.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The brand decides which name forms, articles, possessives and domains appear. Every
        // project other than NORRIVAN gets the second wording, including the city and state
        // sentence.
        var isNorrivan = GlobalVariables.CurrentProject == WasmProject.NORRIVAN;
        // Read once per render and reused at every mention below. AddContent HTML-encodes these
        // strings, so a name containing characters such as < or & shows as literal text rather
        // than markup.
        var shortName = GlobalVariables.CorporateIdentity.CompanyShortName;
        var fullName = GlobalVariables.CorporateIdentity.CompanyFullName;

        // The for attribute in this label must stay equal to the id set on the div below, or the
        // label no longer points at the terms box.
        builder.AddMarkupContent(0, "<label for=\"TCFrame\" class=\"form-label\">Terms and Conditions:</label>\n");
        builder.OpenElement(1, "div");
        // The fixed 210-pixel height with a vertical scrollbar turns the whole document into one
        // scrolling box. Every later element is a child of this div until the final CloseElement.
        builder.AddAttribute(2, "style", "overflow-y: scroll; height:210px");
        builder.AddAttribute(3, "id", "TCFrame");

        // Introduction and copyright
        builder.OpenElement(4, "p");
        // AddMarkupContent inserts its string as raw HTML, which is why tags such as strong, br
        // and u in later fixed passages render as elements. Only fixed text goes this way; every
        // brand value goes through AddContent and is encoded.
        builder.AddMarkupContent(5, "\n        Please carefully read this notice before you use this website. This website is provided by\n");
        // Norrivan shows the full name followed by the short name with a registered mark. Other
        // brands show the full name alone.
        if (isNorrivan)
        {
            builder.OpenElement(6, "span");
            builder.AddContent(7, fullName);
            // Example: with full name F and short name S, this branch displays roughly as "F [ S
            // ®]". The newlines and indentation inside the markup strings collapse to single
            // spaces in HTML.
            builder.AddMarkupContent(8, "\n                [\n                ");
            builder.AddContent(9, shortName);
            builder.AddMarkupContent(10, "\n                ®]\n            ");
            builder.CloseElement();
        }
        else
        {
            // Uses sequences 11 and 12 rather than reusing 6 to 10, so switching project between
            // renders replaces the span instead of patching it.
            builder.OpenElement(11, "span");
            builder.AddContent(12, fullName);
            builder.CloseElement();
        }
        // Shared by both branches, so it always follows whichever span was rendered above.
        builder.AddMarkupContent(13, "        and may be used for informational purposes only.\n");
        if (isNorrivan)
        {
            builder.OpenElement(14, "span");
            builder.AddContent(15, shortName);
            builder.AddMarkupContent(16, "\n                is a Registered Mark of\n                ");
            builder.AddContent(17, fullName);
            builder.AddMarkupContent(18, ".\n            ");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(19, "span");
            builder.AddContent(20, fullName);
            // Example: with city C and state S, this branch ends with "The Brightwater Assurance
            // Society, C, S." The comma between city and state is a separate frame.
            builder.AddMarkupContent(21, "\n                is a registered trade name and Connecticut d/b/a of\n                The Brightwater Assurance Society, ");
            builder.AddContent(22, GlobalVariables.ContactInfo.CustomerServiceAddressCity);
            builder.AddContent(23, ", ");
            builder.AddContent(24, GlobalVariables.ContactInfo.CustomerServiceAddressState);
            builder.AddMarkupContent(25, ".\n            ");
            builder.CloseElement();
        }
        // From here on the short name is used for every brand. Only a few spots below still branch
        // on isNorrivan.
        builder.AddContent(26, shortName);
        builder.AddMarkupContent(27, " retains copyright on all text and graphic images.\n        This means that you may NOT distribute the text or graphics to others or “mirror” this information on your own server without the express written permission of ");
        builder.AddContent(28, shortName);
        builder.AddMarkupContent(29, " or modify or re-use the text or graphics on this system.\n        You may print copies of the information or store the files on your own computer for your personal use.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n\n    ");

        // Arbitration agreement notice
        builder.OpenElement(31, "p");
        builder.AddMarkupContent(32, "<strong>Arbitration Agreement</strong><br>\n        ");
        // CSS text-transform only changes how the text is displayed; the underlying text keeps its
        // original case. The literal around it is already in capitals, so the rule matters for the
        // short name added next. For example, "Sample" displays as "SAMPLE" while copied text
        // stays "Sample".
        builder.OpenElement(33, "font");
        builder.AddAttribute(34, "style", "text-transform: uppercase;");
        builder.AddContent(35, "IMPORTANT: PLEASE REVIEW THE ARBITRATION AGREEMENT SET FORTH BELOW CAREFULLY, AS IT REQUIRES YOU TO RESOLVE DISPUTES WITH ");
        builder.AddContent(36, shortName);
        builder.AddContent(37, " ON AN INDIVIDUAL BASIS THROUGH FINAL AND BINDING INDIVIDUAL ARBITRATION, AND NOT BY A JURY TRIAL. BY ENTERING INTO THIS AGREEMENT, YOU EXPRESSLY ACKNOWLEDGE THAT YOU HAVE READ, UNDERSTAND, AND AGREE TO ALL OF THE TERMS OF THIS AGREEMENT AND HAVE TAKEN TIME TO CONSIDER THE CONSEQUENCES OF THIS IMPORTANT DECISION.");
        builder.CloseElement();
        // The first CloseElement ends the font element and the second ends the paragraph. Swapping
        // them with other calls would nest the following content inside the wrong element.
        builder.CloseElement();
        builder.AddMarkupContent(38, "\n\n    ");

        // Product availability
        builder.OpenElement(39, "p");
        builder.AddMarkupContent(40, "<strong>Product Availability</strong><br>\n        The information contained in this website is for educational purposes only. It is not an offer to sell or a solicitation of an offer to buy or sell any insurance product or service. Sales can only be made by licensed insurance representatives of products approved for sale by insurance regulators in states in which ");
        builder.AddContent(41, shortName);
        builder.AddContent(42, " is licensed. Should you need further information about ");
        builder.AddContent(43, shortName);
        // Only Norrivan gets the possessive. For other brands the short name stays bare, followed
        // by "products".
        builder.AddContent(44, isNorrivan ? "'s" : "");
        // Example: for short name S, the isNorrivan project reads "about S's products", while
        // others read "about S products".
        builder.AddMarkupContent(45, " products, call our direct sales office.\n    ");
        builder.CloseElement();

        // This is the second brand-dependent paragraph. For projects other than isNorrivan, it
        // repeats the trade-name sentence from the introduction with the same city and state
        // values. The isNorrivan project gets a trademark and non-affiliation statement built from
        // both names instead.
        if (isNorrivan)
        {
            builder.OpenElement(46, "p");
            builder.AddContent(47, shortName);
            builder.AddContent(48, " is a registered trademark of ");
            builder.AddContent(49, fullName);
            builder.AddContent(50, ". ");
            builder.AddContent(51, fullName);
            builder.AddContent(52, " is in no way affiliated with ");
            builder.AddContent(53, shortName);
            builder.AddMarkupContent(54, " USA Mutual Life Insurance Company, Inc.\n        ");
            builder.CloseElement();
        }
        else
        {
            // Sequences 55 to 61 are kept apart from the 46 to 54 range of the other branch,
            // following the same no-reuse rule as the introduction.
            builder.OpenElement(55, "p");
            builder.AddContent(56, fullName);
            builder.AddMarkupContent(57, "\n            is a registered trade name and Connecticut d/b/a of\n            The Brightwater Assurance Society, ");
            builder.AddContent(58, GlobalVariables.ContactInfo.CustomerServiceAddressCity);
            builder.AddContent(59, ", ");
            builder.AddContent(60, GlobalVariables.ContactInfo.CustomerServiceAddressState);
            builder.AddMarkupContent(61, ".\n        ");
            builder.CloseElement();
        }

        // Sample quotes
        builder.OpenElement(62, "p");
        builder.AddMarkupContent(63, "<strong>Sample Product Quotes</strong><br>\n        Quotes obtained via any of ");
        builder.AddContent(64, shortName);
        // This possessive is fixed markup with a typographic apostrophe, so every brand gets it
        // here, unlike the conditional possessive earlier.
        builder.AddMarkupContent(65, "’s self-service quoting tools are estimates based on personal information you provided. Similarly, ");
        builder.AddContent(66, shortName);
        builder.AddMarkupContent(67, "’s advertising materials show rates based on specific criteria. Your actual coverage and premium may vary from sample product quotes based on several factors, including length of term, health and underwriting, and any additional policy features you have chosen after consulting with ");
        // Picks the article before the short name. The isNorrivan project gets "an", others "a",
        // so the sentence reads "consulting with a S sales professional" for short name S. The
        // separate space frame that follows keeps the article and name apart in either case.
        builder.AddContent(68, isNorrivan ? "an" : "a");
        builder.AddContent(69, " ");
        builder.AddContent(70, shortName);
        builder.AddContent(71, " sales professional or an authorized ");
        builder.AddContent(72, shortName);
        builder.AddMarkupContent(73, " distribution partner.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n\n    ");

        // Website content
        builder.OpenElement(75, "p");
        // The heading is a real strong element so the short name can sit inside it as encoded
        // text. The br after it is raw markup that ends the heading line.
        builder.OpenElement(76, "strong");
        builder.AddContent(77, shortName);
        builder.AddContent(78, " Website Content");
        builder.CloseElement();
        builder.AddMarkupContent(79, "<br>\n        ");
        builder.AddContent(80, shortName);
        builder.AddMarkupContent(81, " created this website for the convenience of its policyholders and its Internet visitors. The information is presented without express or implied warranties and is provided “AS IS.” Due to the nature of the Internet, ");
        builder.AddContent(82, shortName);
        builder.AddContent(83, " cannot guarantee the accuracy of the information contained in this website or its suitability for any purpose. ");
        builder.AddContent(84, shortName);
        builder.AddMarkupContent(85, " does not guarantee the completeness or authenticity of the information contained on this website, or the information, text, graphics, links, website functionality and other items contained on this server.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(86, "\n    ");

        // Has no heading, so it opens directly with the short name as encoded text and then
        // continues the warranty disclaimer.
        builder.OpenElement(87, "p");
        builder.AddContent(88, shortName);
        builder.AddContent(89, " does not warrant that the functions contained in the materials will be uninterrupted or error-free, that defects will be corrected, or that this website or the server that makes it available is free of viruses or other harmful components as such information is received by you because ");
        builder.AddContent(90, shortName);
        builder.AddMarkupContent(91, " cannot control the transmissions of information over the Internet.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(92, "\n    ");

        // Pop-ups
        builder.OpenElement(93, "p");
        builder.AddMarkupContent(94, "\n        In certain cases, content on this website is shown in “pop-up” windows. Visitors running “pop-up blocker” programs will not be able to view this content. You must allow pop-ups from\n");
        // Only the shown site name differs between projects. It is plain span text, not a link,
        // and the shared sentence around it continues after the branch.
        if (isNorrivan)
        {
            builder.AddMarkupContent(95, "<span> www.norrivan.example </span>");
        }
        else
        {
            builder.AddMarkupContent(96, "<span> www.jaltabex.example </span>");
        }
        builder.AddMarkupContent(97, "        or first “disable” your pop-up blocker while visiting our website in order to view this content.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(98, "\n    ");

        builder.OpenElement(99, "p");
        // Contains no brand value until the short name in the next frame, so the opening fixed
        // text is one markup string.
        builder.AddMarkupContent(100, "\n        Information provided on this website is believed to be generally reliable when posted. However, we cannot guarantee that the information will be accurate, complete and current at all times. This website could include technical inaccuracies or typographical errors. ");
        builder.AddContent(101, shortName);
        builder.AddMarkupContent(102, " will from time to time revise the information, products, or services described in this website, and reserves the right to make such changes without notice.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(103, "\n    ");

        // Liability
        builder.OpenElement(104, "p");
        // From here, brand mentions alternate with fixed text, each in its own frame. Removing a
        // name frame means renumbering or leaving a gap; gaps are allowed as long as the order
        // still rises.
        builder.AddMarkupContent(105, "<strong>Liability</strong><br>\n        The use of this website is entirely at your risk. ");
        builder.AddContent(106, shortName);
        builder.AddContent(107, " will in no event be liable for damages, including without limitation direct or indirect, special, incidental, punitive, or consequential damages, losses or expenses arising in connection with using this website or using hypertext links contained herein. ");
        builder.AddContent(108, shortName);
        builder.AddContent(109, " cannot vouch for the accuracy and takes no responsibility for the content of any websites connected by hyperlink to the ");
        builder.AddContent(110, shortName);
        builder.AddContent(111, " Internet site. ");
        builder.AddContent(112, shortName);
        builder.AddMarkupContent(113, " will also not be responsible for computer virus contamination of your system. It is your responsibility to scan any downloadable materials received from the Internet.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(114, "\n    ");

        // Consent to contact
        builder.OpenElement(115, "p");
        builder.AddMarkupContent(116, "<strong>Consent to Contact</strong><br>\n        By submitting your telephone number on\n");
        // Same two-way split as the pop-up paragraph, with sequence 117 for the isNorrivan project
        // and 118 for others. The text differs from the pop-up version only in dropping the www
        // prefix.
        if (isNorrivan)
        {
            builder.AddMarkupContent(117, "<span> norrivan.example </span>");
        }
        else
        {
            builder.AddMarkupContent(118, "<span> jaltabex.example </span>");
        }
        // Unlike its neighbours, this fixed text goes through AddContent, so it is encoded. Its
        // leading spaces are literal text that HTML whitespace rules collapse to one space.
        builder.AddContent(119, "        you provide your signature expressly consenting to contact from ");
        builder.AddContent(120, shortName);
        builder.AddMarkupContent(121, " or its agents at the number provided regarding products or services via live, automated or prerecorded telephone call. You understand that you are not required to enter into this agreement as a condition of purchasing property, goods, or services. You understand that you can revoke this consent at any time.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(122, "\n    ");

        // Dispute resolution
        builder.OpenElement(123, "p");
        builder.AddMarkupContent(124, "<strong>Dispute Resolution; Arbitration Agreement; Class Action and Jury Trial Waivers</strong><br>\n        ");
        // Another display-only uppercase wrapper. All three short-name mentions inside it show in
        // capitals because they are children of this element.
        builder.OpenElement(125, "font");
        builder.AddAttribute(126, "style", "text-transform: uppercase;");
        builder.AddContent(127, "BY AGREEING TO THE TERMS AND CONDITIONS, YOU AGREE THAT YOU ARE REQUIRED TO RESOLVE ANY CLAIM THAT YOU MAY HAVE AGAINST ");
        builder.AddContent(128, shortName);
        builder.AddContent(129, " ON AN INDIVIDUAL BASIS IN ARBITRATION, AS SET FORTH IN THIS SECTION. THIS WILL PRECLUDE YOU FROM BRINGING ANY CLASS, JOINT, COLLECTIVE, REPRESENTATIVE, OR CONSOLIDATED ACTION (INCLUDING BY MASS ARBITRATION) AGAINST ");
        builder.AddContent(130, shortName);
        builder.AddContent(131, ", AND ALSO PRECLUDE YOU FROM PARTICIPATING IN OR RECOVERING RELIEF UNDER ANY CURRENT OR FUTURE CLASS, JOINT, COLLECTIVE, REPRESENTATIVE, OR CONSOLIDATED ACTION, OR MASS ARBITRATION BROUGHT AGAINST ");
        builder.AddContent(132, shortName);
        builder.AddContent(133, " BY SOMEONE ELSE.");
        builder.CloseElement();
        // The first call closes the font element and the second closes the dispute-resolution
        // paragraph opened with sequence 123.
        builder.CloseElement();
        builder.AddMarkupContent(134, "\n    ");

        builder.OpenElement(135, "p");
        builder.AddMarkupContent(136, "\n        If any dispute arises that cannot be resolved by contacting ");
        builder.AddContent(137, shortName);
        builder.AddContent(138, " Customer Service, you and ");
        builder.AddContent(139, shortName);
        builder.AddContent(140, " agree to have all disputes resolved by arbitration, which shall be final and binding on both parties, except disputes (i) that may be brought in an individual action in small claims court, or (ii) that relate to the ownership or enforcement of intellectual property rights. In addition, you and ");
        builder.AddContent(141, shortName);
        builder.AddMarkupContent(142, " each retain the right to seek injunctive or other equitable relief in a court of competent jurisdiction to prevent the actual or threatened infringement, misappropriation or violation of a party’s copyrights, trademarks, trade secrets, patents or other intellectual property rights. In any such case, your waiver of the right to a jury trial and the class action waiver set forth in this Arbitration Agreement shall continue to apply.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(143, "\n    ");

        builder.OpenElement(144, "p");
        builder.AddMarkupContent(145, "\n        “Dispute” includes any dispute, claim, action, or other controversy, whether based on past, present, or future events, between you and ");
        builder.AddContent(146, shortName);
        builder.AddContent(147, " concerning the Website or Terms, whether in contract, tort, warranty, statute, regulation, or other legal or equitable basis. You and ");
        builder.AddContent(148, shortName);
        builder.AddMarkupContent(149, " empower the Arbitrator with the exclusive authority to resolve any dispute relating to the interpretation, applicability or enforceability of these Terms or the formation of this contract, including the arbitrability of any dispute and any claim that all or any part of the Terms are void or voidable.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(150, "\n    ");

        // Class action and jury trial waivers
        builder.OpenElement(151, "p");
        // The underlined heading is raw markup. The waiver sentence after it sits in its own
        // uppercase font element, which is closed before the mixed-case sentence resumes.
        builder.AddMarkupContent(152, "<u>CLASS ACTION AND JURY TRIAL WAIVERS.</u> ");
        builder.OpenElement(153, "font");
        builder.AddAttribute(154, "style", "text-transform: uppercase;");
        builder.AddContent(155, "BY ENTERING INTO THE TERMS, YOU AND ");
        builder.AddContent(156, shortName);
        builder.AddContent(157, " EACH EXPRESSLY WAIVE THE RIGHT TO A TRIAL BY JURY. ADDITIONALLY, YOU AND ");
        builder.AddContent(158, shortName);
        builder.AddContent(159, " AGREE THAT EACH MAY ONLY ARBITRATE OR LITIGATE ANY DISPUTE WITH THE OTHER IN AN INDIVIDUAL CAPACITY AND THAT THERE SHALL BE NO RIGHT OR AUTHORITY FOR ANY DISPUTES TO BE ARBITRATED OR LITIGATED IN ANY PURPORTED CLASS, JOINT, COLLECTIVE, REPRESENTATIVE, OR CONSOLIDATED PROCEEDING (INCLUDING ANY MASS ARBITRATION) OR ON BASES INVOLVING CLAIMS BROUGHT IN A PURPORTED REPRESENTATIVE CAPACITY OR ON BEHALF OF THE GENERAL PUBLIC, OTHER USERS, OR ANY OTHER PERSONS.");
        builder.CloseElement();
        builder.AddMarkupContent(160, "\n        As such, you and ");
        // AddUppercase uses sequences 161, 162 and 163, so the next frame starts at 164. Each
        // later call leaves the same gap of three, for example 165 to 167 then 168.
        AddUppercase(builder, 161, shortName);
        builder.AddContent(164, " acknowledge and agree that each waives any right to participation as a plaintiff or a class member in a class action litigation or arbitration (including mass arbitration), or in any other collective or consolidated action, with respect to these terms. Neither you nor ");
        AddUppercase(builder, 165, shortName);
        // Each AddUppercase call closes its own element, so this text returns to the paragraph
        // level without a CloseElement here.
        builder.AddMarkupContent(168, " may be a representative of any other potential claimants or class of potential claimants in any such dispute, nor may two or more users’ disputes be consolidated or otherwise determined in one proceeding. This will also preclude you and ");
        AddUppercase(builder, 169, shortName);
        builder.AddMarkupContent(172, " from participating in or recovering relief under any current or future class, joint, collective, representative, or consolidated action or mass arbitration brought by someone else.\n    ");
        builder.CloseElement();
        builder.AddMarkupContent(173, "\n    ");

        // Arbitration rules A-F
        builder.OpenElement(174, "p");
        builder.OpenElement(175, "ul");
        // Rules A and B contain no brand values. Each list item, including its opening and closing
        // li tags and the link, is therefore one raw markup string. Items that mention the short
        // name are opened with OpenElement instead.
        builder.AddMarkupContent(176, "<li><u>A. Rules and Governing Law.</u> The arbitration will be administered by the American Arbitration Association (“AAA”) in accordance with the AAA’s Consumer Arbitration Rules, the Supplementary Procedures for Consumer Related Disputes, and the Mass Arbitration Supplementary Rules (“AAA Rules”) then in effect, except as modified by this Arbitration Agreement. The AAA Rules and Demand for Arbitration form are available at <a href=\"http://www.adr.org/\" target=\"_blank\">adr.org</a> or by calling the AAA at 1-800-778-7879. Notwithstanding any choice of law or other provision in the Terms, the parties agree and acknowledge that this Arbitration Agreement involves interstate commerce and that the Federal Arbitration Act, 9 U.S.C. § 1 et seq. (“FAA”), will govern its interpretation and enforcement and proceedings pursuant thereto. It is the intent of the parties that the FAA and AAA Rules shall preempt all state laws to the fullest extent permitted by law. If the FAA and AAA Rules are found to not apply to any issue that arises under this Arbitration Agreement or the enforcement thereof, then that issue shall be resolved under the laws of the Commonwealth of Massachusetts.\n            </li>\n            ");
        builder.AddMarkupContent(177, "<li><u>B. Initiating Arbitration. </u>\n                A party who desires to initiate arbitration must provide the other party with a written Demand for Arbitration as specified in the AAA Rules. If the parties are unable to agree upon an Arbitrator within seven (7) days of delivery of the proposed list of arbitrators by the AAA, then the AAA will appoint the Arbitrator in accordance with the AAA Rules.\n            </li>\n            ");

        // Item C is opened as an element so the short name can be inserted twice through
        // AddUppercase. Its CloseElement follows the closing text, and the whitespace markup after
        // it sits between list items.
        builder.OpenElement(178, "li");
        builder.AddMarkupContent(179, "<u>C. Location and Procedures. </u>\n                The arbitration will be conducted solely on the basis of documents you and ");
        AddUppercase(builder, 180, shortName);
        builder.AddMarkupContent(183, " submit to the Arbitrator, pursuant to the AAA’s Procedures for the Resolution of Disputes through Document Submission, unless you request a hearing and the Arbitrator determines that a hearing is necessary. Any in-person proceedings will take place in Massachusetts or in another jurisdiction to which you and ");
        AddUppercase(builder, 184, shortName);
        builder.AddMarkupContent(187, " agree in writing; provided, however, that if circumstances prevent you from traveling to Massachusetts, the AAA may hold an in-person hearing in the state where you reside.\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(188, "\n            ");

        // Item D follows the same pattern, with one uppercase short name that uses sequences 191
        // to 193 before the text resumes at 194.
        builder.OpenElement(189, "li");
        builder.AddMarkupContent(190, "<u>D. Arbitrator’s Decision. </u>\n                The Arbitrator will render a final and binding written award with a statement of reasons within the time frame specified in the AAA Rules. The Arbitrator may award declaratory or injunctive relief, but only in favor of the individual claimant, and only to the extent necessary to provide relief warranted by the claimant’s individual claim. The Arbitrator shall not have authority to entertain any claim on behalf of a person who is not a named party, nor shall the Arbitrator have authority to make any award for the benefit of, or against, any person who is not a named party. You and ");
        AddUppercase(builder, 191, shortName);
        builder.AddMarkupContent(194, " agree to submit to the exclusive jurisdiction of the federal or state courts located in Middlesex and Suffolk Counties, Massachusetts in order to compel arbitration, to stay proceedings pending arbitration, or to confirm, modify, vacate, or enter judgment on the award entered by the arbitrator.\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(195, "\n            ");

        builder.OpenElement(196, "li");
        builder.AddMarkupContent(197, "<u>E. Fees. </u>\n                Payment of all filing, administration and arbitrator fees will be governed by the AAA’s rules. ");
        AddUppercase(builder, 198, shortName);
        // Fixed text here goes through AddContent, so it is encoded rather than parsed. The dollar
        // amount and parentheses contain nothing that would change under encoding.
        builder.AddContent(201, " will reimburse those fees for claims totaling less than $10,000 unless the Arbitrator determines the claims are frivolous or brought for an improper purpose (based on the standards set forth in Federal Rule of Civil Procedure 11(b)). Likewise, ");
        AddUppercase(builder, 202, shortName);
        builder.AddMarkupContent(205, " will not seek attorneys’ fees and costs in arbitration unless the arbitrator determines the claims are frivolous or brought for an improper purpose (based on the standards set forth in Federal Rule of Civil Procedure 11(b)). The right to recover attorneys’ fees and expenses set forth in the Terms supplements any right to attorneys’ fees and expenses you may have under applicable law. You may not, however, recover duplicative awards of attorneys’ fees or costs.\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(206, "\n            ");
        // Rule F writes its own closing li tag in the markup. The two CloseElement calls after it
        // therefore end the list opened at sequence 175 and then the paragraph opened at sequence
        // 174.
        builder.AddMarkupContent(207, "<li><u>F. Severability. </u>\n                If any part of this Arbitration Agreement, other than the class action waiver, is deemed or found to be unenforceable for any reason, the remainder shall be enforceable. The class action waiver is non-severable and if it is deemed or found to be unenforceable for any reason, the whole Arbitration Agreement shall be null and void.\n            </li>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(208, "\n    ");

        // Privacy
        builder.OpenElement(209, "p");
        // This paragraph is opened as an element because the short name and the brand-specific
        // link follow inside it.
        builder.AddMarkupContent(210, "<strong>Privacy</strong><br>\n        We are committed to transparency about ");
        builder.AddContent(211, shortName);
        builder.AddMarkupContent(212, " privacy practices.  You can find the Privacy Policy applicable to the Website, which is incorporated into the Terms and Conditions by reference, at \n");
        // Each branch emits a complete anchor that opens in a new tab, with the trailing period
        // inside the span. Only the link target and its visible text differ between projects.
        if (isNorrivan)
        {
            builder.AddMarkupContent(213, "<span><a href=\"https://www.norrivan.example/privacy-policy/\" target=\"_blank\">www.norrivan.example/privacy-policy/</a>.</span>");
        }
        else
        {
            builder.AddMarkupContent(214, "<span><a href=\"https://www.jaltabex.example/privacy-policy/\" target=\"_blank\">www.jaltabex.example/privacy-policy/</a>.</span>");
        }
        // Closes the privacy paragraph. Both link branches are complete markup, so nothing else
        // needs closing here.
        builder.CloseElement();
        builder.AddMarkupContent(215, "\n\n    ");

        // The whole paragraph, with its tags, is one markup string because it mentions no brand
        // values.
        builder.AddMarkupContent(216, "<p><strong>No Professional Advice</strong><br>\n        The information available on this Website is intended to be a general information resource regarding the matters covered, and is not offered as legal or other professional advice, and is not tailored to your specific circumstance. You should evaluate all information, opinions and advice available on this Website in consultation with your insurance agent.\n    </p>\n    ");

        // Third party services
        builder.OpenElement(217, "p");
        // Holds the heading and the opening fixed sentence. The short name then appears twice as
        // encoded frames before the closing text with the quoted code section.
        builder.AddMarkupContent(218, "<strong>Third Party Services</strong><br>\n        Services and products of third-parties may be offered through the Website. ");
        builder.AddContent(219, shortName);
        builder.AddContent(220, " is not and will not be responsible for (i) the terms and conditions of any transaction between you and any such third party, (ii) any insufficiency of or problems with any such third party's background, insurance, credit or licensing, (iii) the quality of such products or the services performed by any such third party or (iv) any other legal liability arising out of or related to the performance of such services or the purchase of such products. As a result, you hereby release ");
        builder.AddContent(221, shortName);
        builder.AddMarkupContent(222, " and its affiliates, agents, and employees from any and all claims arising out of or in any way connected with such disputes. If you are a California resident, you waive the California Civil Code 1542, which says: \"A general release does not extend to claims which the creditor does not know or suspect to exist in his favor at the time of executing the release, which if known by him must have materially affected his settlement with the debtor.\"\n    ");
        builder.CloseElement();

        // Closes the scrolling div opened with sequence 1. Every OpenElement above must already be
        // paired by this point, or this call would close the wrong element.
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps text in a font element styled with text-transform uppercase, so the text only displays
    /// in capitals. It uses sequence, sequence + 1 and sequence + 2, and callers resume at sequence
    /// + 3; for example, base 198 uses 198 to 200 and the caller continues at 201. The element is
    /// closed inside the helper, and being static it reads no component state.
    /// </summary>
    private static void AddUppercase(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenElement(sequence, "font");
        builder.AddAttribute(sequence + 1, "style", "text-transform: uppercase;");
        builder.AddContent(sequence + 2, text);
        builder.CloseElement();
    }
}
