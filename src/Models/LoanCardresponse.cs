/*
 * Models a loan offer for a card holder: lists of cards, tenures, banks and accounts, plus
 * interest, EMI, fee, loan amount, category and available credit limit, all as strings. Card,
 * Account, Tenure and Bank are the list element types, and IsResult with StrMsg report whether the
 * lookup succeeded.
 */
using System.Collections.Generic;
using System.Web;

namespace PLCCWebAPI.Models
{
    public class LoanCardresponse
    {
        public List<Card> cardList { get; set; }
        public List<Tenure> tenureList { get; set; }
        public List<Bank> bankList { get; set; }
        public List<Account> accountList { get; set; }
        public string interest { get; set; }
        public string emi { get; set; }
        public string fee { get; set; }
        public string loanamount { get; set; }
        public string loancategoary { get; set; }
        public string availcreditlimit { get; set; }
        public bool IsResult { get; set; }
        public string StrMsg { get; set; }

    }

    public class Card
    {

        public string CardNumber { get; set; }

        public string CardName { get; set; }

    }


    public class Account
    {

        public string AccountNo { get; set; }

        public string AvailBalance { get; set; }

        public string CombBalance { get; set; }

        public string ShortCurrency { get; set; }


    }

    public class Tenure
    {

        /// <summary>
        /// The month is a string, so tenure values are neither checked nor ordered here.
        /// </summary>
        public string month { get; set; }

    }

    public class Bank
    {

        public string bankname { get; set; }

    }

}
