/*
 * Checks the loan-on-card endpoints over HTTP against the running program: the offer for a party
 * and card, the submission of an application, and the branch lookup by IFSC code. They rely on
 * fixed party IDs, cards and codes being in the tested data. The offer tests compare the returned
 * figures with values worked out from the inputs. The submission tests give each request a fresh
 * Ip, through which Api.Count finds only the CC_LOAN_APPLICATION rows of that request.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using Xunit;

namespace PLCCWebAPI.Tests;

public class LoanOfferTests
{
    /// <summary>
    /// Every offer request sends the same client IP, and only the party, card, tenure and amount
    /// vary.
    /// </summary>
    static Task<JsonNode> Offer(string partyId, string card, string tenure, string amount) =>
        Api.Post("api/getLoanCardPLCCdetails", new { PartyId = partyId, Cardnumber = card, Tenure = tenure, LoanAmount = amount, Ip = "10.0.0.2" });

    /// <summary>
    /// The figures come back as JSON strings, so they are parsed with the invariant culture to keep
    /// "." as the decimal separator on any machine.
    /// </summary>
    static decimal Number(JsonNode value) => decimal.Parse((string)value, CultureInfo.InvariantCulture);

    [Fact]
    public async Task Offer_ForACustomerWithAccounts_ComputesTheFiguresFromTheInputs()
    {
        JsonNode offer = await Offer("100001", "4111111111111111", "24", "120000");

        Assert.True((bool)offer["IsResult"]);
        Assert.Equal(new[] { "4111111111111111", "5222222222222222" }, offer["cardList"].AsArray().Select(c => (string)c["CardNumber"]));
        Assert.Equal("6,12,24,36", (string)offer["tenureList"][0]["month"]);
        Assert.Equal("1234567890123", (string)offer["accountList"].AsArray().Single()["AccountNo"]);
        Assert.Empty(offer["bankList"].AsArray());
        Assert.Equal(14m, Number(offer["interest"]));
        // The expected EMI uses the annuity formula, with a monthly rate r = 14/1200. For 120000
        // over 24 months that is 120000 × r × (1+r)^24 / ((1+r)^24 − 1), about 5762, compared to
        // two decimals.
        double r = 14.0 / 1200, growth = Math.Pow(1 + r, 24);
        Assert.Equal(Math.Round(120000 * r * growth / (growth - 1), 2), (double)Number(offer["emi"]), 2);
        // 2400 is 2% of the 120000 asked for, the same rate that gives 1000 for 50000 in the test
        // without a tenure.
        Assert.Equal(2400m, Number(offer["fee"]));
        Assert.Equal(150000m, Number(offer["loanamount"]));
        Assert.Equal("PLCC", (string)offer["loancategoary"]);
    }

    [Fact]
    public async Task Offer_ForACustomerWithoutAccounts_ListsOtherBanks()
    {
        JsonNode offer = await Offer("100002", "4333333333333333", "12", "50000");

        Assert.Empty(offer["accountList"].AsArray());
        Assert.Contains("State Bank of India", offer["bankList"].AsArray().Select(b => (string)b["bankname"]));
    }

    [Fact]
    public async Task Offer_OnAPlbqCard_OffersTheAvailableLimit()
    {
        // On the second card of party 100001, the category is PLBQ, and the offered amount equals
        // the available credit limit, 80000, even though 50000 was asked for.
        JsonNode offer = await Offer("100001", "5222222222222222", "12", "50000");

        Assert.Equal("PLBQ", (string)offer["loancategoary"]);
        Assert.Equal(Number(offer["availcreditlimit"]), Number(offer["loanamount"]));
        Assert.Equal(80000m, Number(offer["loanamount"]));
    }

    [Fact]
    public async Task Offer_WithoutATenure_ShowsNoEmi()
    {
        // A null tenure gives "-" in place of the EMI, while the fee is still worked out from the
        // amount.
        JsonNode offer = await Offer("100001", "4111111111111111", null, "50000");

        Assert.Equal("-", (string)offer["emi"]);
        Assert.Equal(1000m, Number(offer["fee"]));
    }

    [Fact]
    public async Task Offer_WhenTheBankCannotReadTheAmount_IsNoResult()
    {
        // The grouped amount "1,00,000" still gives a successful HTTP reply, but with IsResult
        // false and a message.
        JsonNode offer = await Offer("100001", "4111111111111111", "12", "1,00,000");

        Assert.False((bool)offer["IsResult"]);
        Assert.NotNull((string)offer["StrMsg"]);
    }

    [Fact]
    public async Task Offer_ForAnUnknownParty_GivesEmptyLists()
    {
        // An unknown party still gives IsResult true, only with all four lists empty.
        JsonNode offer = await Offer("999999", "4111111111111111", "12", "50000");

        Assert.True((bool)offer["IsResult"]);
        foreach (string list in new[] { "cardList", "tenureList", "bankList", "accountList" })
            Assert.Empty(offer[list].AsArray());
    }
}

public class LoanSubmitTests
{
    /// <summary>
    /// The defaults describe a complete application; the tests vary only the ip, the amount and, in
    /// one case, the bank name.
    /// </summary>
    static object Application(string ip, string amount, string bankname = "State Bank of India") => new
    {
        PartyId = "100001", Cardnumber = "4111111111111111", Account = "1234567890123", IFSCcode = "SBIN0000691", Bankname = bankname,
        LoanamountReq = amount, Tenure = "12", Interest = "14.00", ProcessingFee = "2000.00", EMI = "8978.71", TnCFlag = "Y", Ip = ip,
    };

    /// <summary>
    /// Counting by IP_ADDRESS works because each test makes its ip unique with a new GUID, so rows
    /// from other runs are not counted.
    /// </summary>
    static Task<long> Stored(string ip) => Api.Count("plcc_cc", "select count(*) from CC_LOAN_APPLICATION where IP_ADDRESS = @value", ip);

    [Fact]
    public async Task Submit_ACompleteRequest_StoresTheApplication()
    {
        string ip = "submit-" + Guid.NewGuid();
        JsonNode result = await Api.Post("api/getSubmitLoanCardPLCCDetails", Application(ip, "100000"));

        Assert.True((bool)result["IsResult"]);
        Assert.Equal("PLCC", (string)result["LoanCat"]);
        Assert.Equal("N", (string)result["DFFlag"]);
        Assert.Equal(1, await Stored(ip));
    }

    [Fact]
    public async Task Submit_WithoutAFieldThatIsChecked_StoresNothing()
    {
        string ip = "missing-" + Guid.NewGuid();
        // An empty bank name is enough for the application to be refused, with no row stored.
        JsonNode result = await Api.Post("api/getSubmitLoanCardPLCCDetails", Application(ip, "100000", bankname: ""));

        Assert.False((bool)result["IsResult"]);
        Assert.Equal(0, await Stored(ip));
    }

    [Fact]
    public async Task Submit_OverTheAvailableLimit_IsRefusedWithTheReason()
    {
        string ip = "over-" + Guid.NewGuid();
        // 250000 is over this card's available limit, and the refusal message must give that as
        // the reason.
        JsonNode result = await Api.Post("api/getSubmitLoanCardPLCCDetails", Application(ip, "250000"));

        Assert.False((bool)result["IsResult"]);
        Assert.Contains("exceeds the available credit limit", (string)result["StrMsg"]);
        Assert.Equal(0, await Stored(ip));
    }
}

public class BankBranchTests
{
    [Fact]
    public async Task BranchLookUp_ByIfsc_ReturnsTheBankAndCode()
    {
        // A known code returns exactly one branch, with the bank's name and the same IFSC code
        // that was sent.
        JsonNode branch = (await Api.Post("api/getBankBranchInfo", new { IFSCcode = "HDFC0000060" }))["BankIFSCList"].AsArray().Single();

        Assert.Equal("HDFC Bank", (string)branch["Bankname"]);
        Assert.Equal("HDFC0000060", (string)branch["IFSCcode"]);
    }

    [Fact]
    public async Task BranchLookUp_ForAnUnknownCode_IsEmpty()
    {
        // An unknown code must give an empty list, not an error status, since Api.Post throws on
        // any non-success reply.
        Assert.Empty((await Api.Post("api/getBankBranchInfo", new { IFSCcode = "NONE0000000" }))["BankIFSCList"].AsArray());
    }
}
