/*
 * Serves four POST endpoints for a loan-on-card flow: an offer lookup, a loan submission, a
 * bank-branch lookup by IFSC code and a key fact statement request. The first three each open
 * their own Oracle connection from the configured connection string, call a stored procedure, and
 * map its output parameters and ref-cursor tables onto response models. The fourth hands the
 * request to KFSService. Each public action copies the request's Key into a shared static field
 * and takes the client IP from the request body for logging. Database failures in the helpers are
 * logged and rethrown, except in the save helper, which returns an empty status instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Reflection;
using System.Web.Http;
using PLCCWebAPI.Models;
using PLCCWebAPI.Services;
using System.Configuration;
using Newtonsoft.Json;

namespace PLCCWebAPI.Controllers
{
    /// <summary>
    /// Holds no state besides the per-instance start time and the static key. Each database helper
    /// creates, uses and disposes its own connection and command, so no connection is shared
    /// between calls.
    /// </summary>
    public class LoanOnCardPLCCController : ApiController
    {
        /// <summary>
        /// Set once when the controller instance is created, and Web API creates one controller per
        /// request. Elapsed seconds in the audit logs therefore run from construction to each log
        /// call. Every log within one request reuses this start, so later entries show cumulative
        /// time.
        /// </summary>
        private DateTime Event_Start_Time = DateTime.Now;
        /// <summary>
        /// Static, so every controller instance shares it. It starts from the Key app setting, and
        /// ToString throws during type initialization if that setting is absent. Each action then
        /// overwrites it with the key from its request body, which replaces the value for all
        /// instances.
        /// </summary>
        private static string key = System.Configuration.ConfigurationManager.AppSettings["Key"].ToString();

        /// <summary>
        /// Returns the card list, tenures, banks or accounts, and the EMI, fee and interest figures
        /// for a party and card. The private overload catches every exception, so a failure comes
        /// back as IsResult false with the message in StrMsg rather than as an HTTP error.
        /// </summary>
        [HttpPost]
        [Route("api/getLoanCardPLCCdetails")]
        public LoanCardresponse getLoanCardPLCCdetails(ValidateOTP model)
        {
            string strResponse = string.Empty;

            key = model.Key;
            string strIP = model.Ip;
            LoanCardresponse objRetVal = getLoanCardPLCCdetails(strIP, model.PartyId, model.Cardnumber, model.Tenure, model.LoanAmount);
            // The returned object is serialized so the audit entry records the full response text.
            // Elapsed seconds run from the request's start time to now.
            strResponse = JsonConvert.SerializeObject(objRetVal);

            ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Response: " + strResponse,
                               Event_Start_Time, DateTime.Now, Convert.ToString((DateTime.Now - Event_Start_Time).TotalSeconds), strIP);
            return objRetVal;
        }

        /// <summary>
        /// Saves a loan request only when every required field is present. Success is reported
        /// through IsResult on the same model object that was received, and the save also writes
        /// StrMsg, LoanCat and DFFlag onto it.
        /// </summary>
        [HttpPost]
        [Route("api/getSubmitLoanCardPLCCDetails")]
        public LoanCardSubmit getSubmitLoanCardPLCCDetails(LoanCardSubmit model)
        {
            string strStatus = string.Empty;
            string strResult = string.Empty;
            key = model.Key;
            string strIP = model.Ip;
            // When validation fails, no database call is made and strStatus stays empty, which the
            // audit entry then shows.
            bool bVal = checkValidation(strIP, model);
            if (bVal)
            {
                strStatus = SaveLoanCardPLCCData(strIP, model);
                // Only the exact code PCDI0000 from the procedure's error-code output counts as
                // success. Any other code sets IsResult to false, and so does the empty string
                // returned when the save throws.
                if (strStatus == "PCDI0000")
                {
                    model.IsResult = true;
                }
                else
                {
                    model.IsResult = false;
                }
                
            }
            else
            {
                model.IsResult = false;
            }
            // Serialized after IsResult is set, so the audit entry records the final state of the
            // model.
            strResult = JsonConvert.SerializeObject(model);

            ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "IsValid: " + bVal + ", Response: " + strResult + ", status:" + strStatus,
                               Event_Start_Time, DateTime.Now, Convert.ToString((DateTime.Now - Event_Start_Time).TotalSeconds), strIP);
            return model;
        }

        /// <summary>
        /// Looks up bank names and IFSC codes for a given code. This action writes no audit entry
        /// and has no catch, so a database exception logged by the helper still propagates out of
        /// it.
        /// </summary>
        [HttpPost]
        [Route("api/getBankBranchInfo")]
        public BankbranchResponse getBankBranchInfo(Bankbranch model)
        {
            BankbranchResponse lbrModel = new BankbranchResponse();
            List<BankIFSC> lbModel = null;
            key = model.Key;
            string strIP = model.Ip;
            getBankBranchInfo(strIP, model.IFSCcode, out lbModel);
            lbrModel.BankIFSCList = lbModel;
            return lbrModel;
        }

        /// <summary>
        /// Wraps the information lookup. The out values are copied onto the response, and IsResult
        /// is set true only if the lookup completes. Any exception, including a failed connection
        /// open, becomes IsResult false with the message in StrMsg, and the lists stay null.
        /// </summary>
        private LoanCardresponse getLoanCardPLCCdetails(string Ip, string PartyId, string Cardnumber, string Tenure, string LoanAmount)
        {
            LoanCardresponse objResponse = new LoanCardresponse();

            try
            {
                List<Card> cModel = null;
                List<Tenure> tModel = null;
                List<Bank> bModel = null;
                List<Account> aModel = null;
                string interest = string.Empty;
                string emi = string.Empty;
                string fee = string.Empty;
                string loanamount = string.Empty;
                string loancategoary = string.Empty;
                string availcreditlimit = string.Empty;
                getLoanCardPLCCInformation(Ip, PartyId, Cardnumber, Tenure, LoanAmount, out cModel, out bModel, out tModel, out aModel, out interest, out emi, out fee, out loanamount, out loancategoary, out availcreditlimit);
                // The lists are non-null here because the helper creates them before any database
                // work. An empty result therefore reaches the client as an empty list, not null.
                objResponse.cardList = cModel;
                objResponse.tenureList = tModel;
                objResponse.bankList = bModel;
                objResponse.accountList = aModel;
                objResponse.fee = fee;
                objResponse.emi = emi;
                objResponse.interest = interest;
                objResponse.loanamount = loanamount;
                objResponse.loancategoary = loancategoary;
                objResponse.availcreditlimit = availcreditlimit;
                objResponse.IsResult = true;
            }
            catch (Exception ex)
            {
                objResponse.IsResult = false;
                objResponse.StrMsg = ex.Message;
            }
            return objResponse;
        }


        /// <summary>
        /// Runs the offer procedure for a party and card and fills every out value. Scalar outputs
        /// give the EMI, fee and interest, a string output gives the tenures, and the ref cursors
        /// give cards, offer data, bank names or accounts, and more accounts. Each out starts as an
        /// empty list or empty string, so a value the procedure leaves null comes back empty.
        /// Exceptions during the call are logged with the party id and rethrown.
        /// </summary>
        private void getLoanCardPLCCInformation(string Ip, string partyId, string Cardnumber, string Tenure, string Amount, out List<Card> cModel, out List<Bank> bModel, out List<Tenure> tModel, out List<Account> aModel, out string interest, out string emi, out string fee, out string LoanAmount, out string loancategoary, out string availcreditlimit)
        {
            cModel = new List<Card>();
            tModel = new List<Tenure>();
            bModel = new List<Bank>();
            aModel = new List<Account>();
            interest = string.Empty;
            emi = string.Empty;
            fee = string.Empty;
            LoanAmount = string.Empty;
            loancategoary = string.Empty;
            availcreditlimit = string.Empty;

            // Holds the P_BANK_NAMES_LIST_FLG output. Only the value Y makes the third result
            // table be read as bank names; any other value, including empty, makes it be read as
            // accounts.
            string bankNamesListFlag = "";

            // Written before the database call, so each lookup is audited even if the procedure
            // later fails.
            ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "PartyId: " + partyId + " Cardnumber : " + Cardnumber,
                               Event_Start_Time, DateTime.Now, Convert.ToString((DateTime.Now - Event_Start_Time).TotalSeconds), Ip);


            // Opened before the try, so a connection failure skips the error log below and reaches
            // the caller directly.
            OracleConnection con = new OracleConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalvetroORACLECC"].ConnectionString);
            con.Open();
            OracleCommand cmd = con.CreateCommand();

            try
            {
                // ODP.NET binds parameters by position unless BindByName is set, so the parameters
                // must be added in the procedure's declared order. The later lookups by name such
                // as Parameters["P_EMI"] work either way.
                cmd.CommandText = "P_CC_LOANONCARD_DATA_PN";
                cmd.CommandType = CommandType.StoredProcedure;

                //Adding Input Parameters
                OracleParameter oParamCRN = new OracleParameter("P_CRN", OracleDbType.Varchar2);
                oParamCRN.Direction = ParameterDirection.Input;
                // Null or empty inputs are sent as DBNull, so the procedure receives SQL NULL
                // rather than an empty string. The same pattern applies to each optional input
                // below.
                if ((partyId != null) && (partyId != ""))
                    oParamCRN.Value = partyId;
                else
                    oParamCRN.Value = DBNull.Value;
                oParamCRN.Size = 100;
                cmd.Parameters.Add(oParamCRN);

                OracleParameter oParamCardNumber = new OracleParameter("P_CREDIT_CARD", OracleDbType.Varchar2);
                oParamCardNumber.Direction = ParameterDirection.Input;
                if ((Cardnumber != null) && (Cardnumber != ""))
                    oParamCardNumber.Value = Cardnumber;
                else
                    oParamCardNumber.Value = DBNull.Value;
                oParamCardNumber.Size = 100;
                cmd.Parameters.Add(oParamCardNumber);

                OracleParameter oParamChannel_Type = new OracleParameter("P_CHANNEL_TYPE", OracleDbType.Varchar2);
                oParamChannel_Type.Direction = ParameterDirection.Input;
                // Channel type is always the fixed value PRE, here and in the save procedure.
                oParamChannel_Type.Value = "PRE";
                oParamChannel_Type.Size = 100;
                cmd.Parameters.Add(oParamChannel_Type);

                OracleParameter oParamTenure = new OracleParameter("P_TENURE", OracleDbType.Varchar2);
                oParamTenure.Direction = ParameterDirection.Input;
                if ((Tenure != null) && (Tenure != ""))
                    oParamTenure.Value = Tenure;
                else
                    oParamTenure.Value = DBNull.Value;
                oParamTenure.Size = 100;
                cmd.Parameters.Add(oParamTenure);

                OracleParameter oParamAmount = new OracleParameter("P_AMOUNT", OracleDbType.Varchar2);
                oParamAmount.Direction = ParameterDirection.Input;
                if ((Amount != null) && (Amount != ""))
                    oParamAmount.Value = Amount;
                else
                    oParamAmount.Value = DBNull.Value;
                oParamAmount.Size = 100;
                cmd.Parameters.Add(oParamAmount);

                //Output	
                OracleParameter oParamEmi = new OracleParameter("P_EMI", OracleDbType.Varchar2);
                // An output string needs a Size, which sets its buffer and caps how many
                // characters the procedure can return.
                oParamEmi.Direction = ParameterDirection.Output;
                oParamEmi.Size = 100;
                cmd.Parameters.Add(oParamEmi);

                OracleParameter oParamProcessingFee = new OracleParameter("P_PROCESSING_FEE", OracleDbType.Varchar2);
                oParamProcessingFee.Direction = ParameterDirection.Output;
                oParamProcessingFee.Size = 100;
                cmd.Parameters.Add(oParamProcessingFee);

                // Ref-cursor outputs are never read from the parameters. They become the result
                // tables of the adapter Fill further down, in the order these cursor parameters
                // are added.
                OracleParameter oParamCre_Card_List = new OracleParameter("P_CREDIT_CARD_LIST", OracleDbType.RefCursor);
                oParamCre_Card_List.Direction = ParameterDirection.Output;
                oParamCre_Card_List.Size = 2000;
                cmd.Parameters.Add(oParamCre_Card_List);

                OracleParameter oParamLOAN_OFFER_DATA = new OracleParameter("P_LOAN_OFFER_DATA", OracleDbType.RefCursor);
                oParamLOAN_OFFER_DATA.Direction = ParameterDirection.Output;
                oParamLOAN_OFFER_DATA.Size = 2000;
                cmd.Parameters.Add(oParamLOAN_OFFER_DATA);

                OracleParameter oParamDiff_Bank_Name_List = new OracleParameter("P_BANK_NAMES_LIST", OracleDbType.RefCursor);
                oParamDiff_Bank_Name_List.Direction = ParameterDirection.Output;
                oParamDiff_Bank_Name_List.Size = 2000;
                cmd.Parameters.Add(oParamDiff_Bank_Name_List);

                // Tenures come back as one string, not a cursor, and are stored whole in a single
                // Tenure entry.
                OracleParameter oParamTenure_List = new OracleParameter("P_TENURE_LIST", OracleDbType.Varchar2);
                oParamTenure_List.Direction = ParameterDirection.Output;
                oParamTenure_List.Size = 100;
                cmd.Parameters.Add(oParamTenure_List);

                OracleParameter oParamCc_List_Flg = new OracleParameter("P_CC_LIST_FLG", OracleDbType.Varchar2);
                oParamCc_List_Flg.Direction = ParameterDirection.Output;
                oParamCc_List_Flg.Size = 100;
                cmd.Parameters.Add(oParamCc_List_Flg);

                OracleParameter oParamCard_od_Flag = new OracleParameter("P_LOAN_OD_FLG", OracleDbType.Varchar2);
                oParamCard_od_Flag.Direction = ParameterDirection.Output;
                oParamCard_od_Flag.Size = 100;
                cmd.Parameters.Add(oParamCard_od_Flag);

                OracleParameter oParamDiff_bank_Flag = new OracleParameter("P_BANK_NAMES_LIST_FLG", OracleDbType.Varchar2);
                oParamDiff_bank_Flag.Direction = ParameterDirection.Output;
                oParamDiff_bank_Flag.Size = 100;
                cmd.Parameters.Add(oParamDiff_bank_Flag);

                OracleParameter oParamLOAN_APPROVED_FLAG = new OracleParameter("P_APPROVED_FLG", OracleDbType.Varchar2);
                oParamLOAN_APPROVED_FLAG.Direction = ParameterDirection.Output;
                oParamLOAN_APPROVED_FLAG.Size = 100;
                cmd.Parameters.Add(oParamLOAN_APPROVED_FLAG);

                OracleParameter oParamCard_Name = new OracleParameter("p_card_name", OracleDbType.Varchar2);
                oParamCard_Name.Direction = ParameterDirection.Output;
                oParamCard_Name.Size = 200;
                cmd.Parameters.Add(oParamCard_Name);

                OracleParameter oParamError_Code = new OracleParameter("P_ERROR_CODE", OracleDbType.Varchar2);
                oParamError_Code.Direction = ParameterDirection.Output;
                oParamError_Code.Size = 100;
                cmd.Parameters.Add(oParamError_Code);

                OracleParameter oParamError_Desc = new OracleParameter("P_ERROR_DESC", OracleDbType.Varchar2);
                oParamError_Desc.Direction = ParameterDirection.Output;
                oParamError_Desc.Size = 2000;
                cmd.Parameters.Add(oParamError_Desc);

                OracleParameter oParamRoi = new OracleParameter("p_roi", OracleDbType.Varchar2);
                oParamRoi.Direction = ParameterDirection.Output;
                oParamRoi.Size = 100;
                cmd.Parameters.Add(oParamRoi);

                OracleParameter oParamMax_Amount = new OracleParameter("p_max_amount", OracleDbType.Int64);
                oParamMax_Amount.Direction = ParameterDirection.Output;
                oParamMax_Amount.Size = 100;
                cmd.Parameters.Add(oParamMax_Amount);

                OracleParameter oParamLoan_Cat = new OracleParameter("P_LOAN_CAT", OracleDbType.Varchar2);
                oParamLoan_Cat.Direction = ParameterDirection.Output;
                oParamLoan_Cat.Size = 100;
                cmd.Parameters.Add(oParamLoan_Cat);

                OracleParameter oParamAccount_List = new OracleParameter("P_ACCOUT_LIST", OracleDbType.RefCursor);
                oParamAccount_List.Direction = ParameterDirection.Output;
                oParamAccount_List.Size = 4000;
                cmd.Parameters.Add(oParamAccount_List);

                OracleParameter oParamAccount_List_Flg = new OracleParameter("p_account_list_flg", OracleDbType.Varchar2);
                oParamAccount_List_Flg.Direction = ParameterDirection.Output;
                oParamAccount_List_Flg.Size = 100;
                cmd.Parameters.Add(oParamAccount_List_Flg);

                // Executes the procedure to populate the scalar outputs read just below.
                cmd.ExecuteNonQuery();

                if (cmd.Parameters["P_EMI"].Value != DBNull.Value)
                    emi = cmd.Parameters["P_EMI"].Value.ToString();
                // The procedure can return the literal text null, which is shown as a dash. A
                // DBNull output instead leaves the empty string, so the two cases reach the client
                // differently. EMI, fee and interest all follow this rule.
                if (emi == "null")
                {
                    emi = "-";
                }
                if (cmd.Parameters["P_PROCESSING_FEE"].Value != DBNull.Value)
                    fee = cmd.Parameters["P_PROCESSING_FEE"].Value.ToString();
                if (fee == "null")
                {
                    fee = "-";
                }
                if (cmd.Parameters["p_roi"].Value != DBNull.Value)
                    interest = cmd.Parameters["p_roi"].Value.ToString();
                if (interest == "null")
                {
                    interest = "-";
                }

                // A DBNull output leaves the tenure list empty. The text null is replaced with a
                // fixed default list, and any other value passes through as is. Either way, at
                // most one Tenure entry is added.
                if (cmd.Parameters["P_TENURE_LIST"].Value != DBNull.Value)
                {
                    if (Convert.ToString(cmd.Parameters["P_TENURE_LIST"].Value) == "null")
                    {
                        Tenure ten = new Tenure();
                        ten.month = "6,9,12,18,24,36,48,60";

                        tModel.Add(ten);
                    }
                    else
                    {
                        Tenure ten = new Tenure();
                        ten.month = cmd.Parameters["P_TENURE_LIST"].Value.ToString();
                        tModel.Add(ten);
                    }

                }

 
                if (cmd.Parameters["P_BANK_NAMES_LIST_FLG"].Value != DBNull.Value)
                    bankNamesListFlag = cmd.Parameters["P_BANK_NAMES_LIST_FLG"].Value.ToString();
                              
                DataSet dsData = new DataSet();
                // Filling through the same command executes the procedure a second time, and this
                // run supplies the ref-cursor result sets. The scalar values above and the tables
                // below therefore come from separate executions.
                OracleDataAdapter oda = new OracleDataAdapter(cmd);
                oda.Fill(dsData);
                oda.Dispose();
                // Tables are mapped by position: 0 is the card list, 1 the offer data, 2 bank
                // names or accounts, and 3 accounts. A missing or empty table leaves the matching
                // list or string at its initial empty value.
                if (dsData.Tables.Count > 0)
                {
                    if (dsData.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dRow in dsData.Tables[0].Rows)
                        {
                            Card card = new Card();
                            // Values are trimmed, and a DBNull field becomes an empty string
                            // through Convert.ToString.
                            card.CardNumber = Convert.ToString(dRow["PCN"]).Trim();
                            card.CardName = Convert.ToString(dRow["CARD_NAME"]).Trim();

                            cModel.Add(card);
                        }
                    }
                    if (dsData.Tables.Count > 1)
                    {

                        // Every row overwrites the same three strings, so with several rows only
                        // the last one is returned. If the table has no AMOUNT column, nothing is
                        // read from it.
                        foreach (DataRow dRow in dsData.Tables[1].Rows)
                        {
                            if (dsData.Tables[1].Columns.Contains("AMOUNT"))
                            {
                                LoanAmount = Convert.ToString(dRow["AMOUNT"]).Trim();
                                loancategoary = Convert.ToString(dRow["LOAN_CATEGORY"]).Trim();
                                availcreditlimit = Convert.ToString(dRow["AVAIL_CREDIT_LMT"]).Trim();
                                // For category PLBQ, compared case-insensitively through ToUpper,
                                // the amount is replaced by the available credit limit. For
                                // example, AMOUNT 50000 with AVAIL_CREDIT_LMT 80000 and category
                                // plbq returns 80000.
                                if (loancategoary.ToUpper() == "PLBQ")
                                {
                                    LoanAmount = availcreditlimit;
                                }
                            }

                        }

                    }
                    if (dsData.Tables.Count > 2)
                    {
                        foreach (DataRow dRow in dsData.Tables[2].Rows)
                        {
                            // The flag decides how each row of this table is read. With Y, rows
                            // become bank names, but only if a DESCRIPTION column exists.
                            // Otherwise each row must carry the four account columns, and a
                            // missing column throws.
                            if (bankNamesListFlag == "Y")
                            {
                                if (dsData.Tables[2].Columns.Contains("DESCRIPTION"))
                                {
                                    Bank obnk = new Bank();
                                    obnk.bankname = Convert.ToString(dRow["DESCRIPTION"]).Trim();
                                    bModel.Add(obnk);
                                }
                            }
                            else
                            {
                                // Accounts read here and from the fourth table go into the same
                                // list, so both sources appear together in accountList.
                                Account oACC = new Account();
                                oACC.AccountNo = Convert.ToString(dRow["COD_ACCT_NO"]).Trim();
                                oACC.AvailBalance = Convert.ToString(dRow["AVAIL_BAL"]).Trim();
                                oACC.CombBalance = Convert.ToString(dRow["COMB_BAL"]).Trim();
                                oACC.ShortCurrency = Convert.ToString(dRow["NAM_CCY_SHORTCURRENCY"]).Trim();
                                aModel.Add(oACC);

                            }


                        }
                    }

                    if (dsData.Tables.Count > 3)
                    {
                        // Rows from the fourth table are appended after any accounts taken from
                        // the third.
                        foreach (DataRow dRow in dsData.Tables[3].Rows)
                        {
                            Account oACC = new Account();
                            oACC.AccountNo = Convert.ToString(dRow["COD_ACCT_NO"]).Trim();
                            oACC.AvailBalance = Convert.ToString(dRow["AVAIL_BAL"]).Trim();
                            oACC.CombBalance = Convert.ToString(dRow["COMB_BAL"]).Trim();
                            oACC.ShortCurrency = Convert.ToString(dRow["NAM_CCY_SHORTCURRENCY"]).Trim();
                            aModel.Add(oACC);
                        }
                    }
                }
                   


                
            }
            catch (Exception ex)
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();

                // Only the party id goes into the error record, not the card number or the other
                // inputs.
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "PartyId: " + partyId, "E", Ip);
                // Rethrown so the wrapper can report the failure through IsResult and StrMsg.
                throw;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Requires eight fields to be non-null and non-empty: card number, requested amount,
        /// tenure, interest, processing fee, EMI, bank name and account. Every check runs even
        /// after one fails, and any failure makes the result false. PartyId, IFSCcode and TnCFlag
        /// are not checked here, so an empty one reaches the procedure as DBNull.
        /// </summary>
        private bool checkValidation(string Ip, LoanCardSubmit model)
        {
            bool isValid = true;
            if (string.IsNullOrEmpty(model.Cardnumber))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.LoanamountReq))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.Tenure))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.Interest))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.ProcessingFee))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.EMI))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.Bankname))
            {
                isValid = false;
            }
            if (string.IsNullOrEmpty(model.Account))
            {
                isValid = false;
            }
            return isValid;

        }

        /// <summary>
        /// Sends the submitted loan to the insert procedure and returns its error-code output as
        /// the status. The description, loan category and flag outputs are written onto the model
        /// when they are not DBNull. If anything throws, the exception is logged with the command's
        /// parameter string, and the method returns instead of rethrowing.
        /// </summary>
        private string SaveLoanCardPLCCData(string Ip, LoanCardSubmit model)
        {
            string result = string.Empty;
            // Opened outside the try, so a connection failure is not caught here and propagates to
            // the submit action.
            OracleConnection con = new OracleConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalvetroORACLECC"].ConnectionString);
            con.Open();
            OracleCommand cmd = con.CreateCommand();
            string vwErrCode = "";
            try
            {
                // Parameters are bound by position here too, so their order must match the
                // procedure's declaration.
                cmd.CommandText = "P_CC_LOANONCARD_DATA_INS1";
                cmd.CommandType = CommandType.StoredProcedure;

                //Add input parameters
                OracleParameter oParamCRN = new OracleParameter("P_CRN", OracleDbType.Varchar2);
                oParamCRN.Direction = ParameterDirection.Input;
                if ((model.PartyId != null) && (model.PartyId != ""))
                    oParamCRN.Value = model.PartyId;
                else
                    oParamCRN.Value = DBNull.Value;
                oParamCRN.Size = 100;
                cmd.Parameters.Add(oParamCRN);

                OracleParameter oParamChannel_Type = new OracleParameter("P_CHANNEL_TYPE", OracleDbType.Varchar2);
                oParamChannel_Type.Direction = ParameterDirection.Input;
                oParamChannel_Type.Value = "PRE";
                oParamChannel_Type.Size = 100;
                cmd.Parameters.Add(oParamChannel_Type);

                OracleParameter oParamCredit_Card = new OracleParameter("P_CREDIT_CARD", OracleDbType.Varchar2);
                oParamCredit_Card.Direction = ParameterDirection.Input;
                if ((model.Cardnumber != null) && (model.Cardnumber != ""))
                    oParamCredit_Card.Value = model.Cardnumber;
                else
                    oParamCredit_Card.Value = DBNull.Value;
                oParamCredit_Card.Size = 100;
                cmd.Parameters.Add(oParamCredit_Card);

                OracleParameter oParamAccount = new OracleParameter("P_ACCOUNT", OracleDbType.Varchar2);
                oParamAccount.Direction = ParameterDirection.Input;
                if ((model.Account != null) && (model.Account != ""))
                    oParamAccount.Value = model.Account;
                else
                    oParamAccount.Value = DBNull.Value;
                oParamAccount.Size = 100;
                cmd.Parameters.Add(oParamAccount);

                OracleParameter oParamIFSC_Code = new OracleParameter("P_IFSC_CODE", OracleDbType.Varchar2);
                oParamIFSC_Code.Direction = ParameterDirection.Input;
                if ((model.IFSCcode != null) && (model.IFSCcode != ""))
                    oParamIFSC_Code.Value = model.IFSCcode;
                else
                    oParamIFSC_Code.Value = DBNull.Value;
                oParamIFSC_Code.Size = 100;
                cmd.Parameters.Add(oParamIFSC_Code);

                OracleParameter oParamBank_Name = new OracleParameter("P_BANK_NAME", OracleDbType.Varchar2);
                oParamBank_Name.Direction = ParameterDirection.Input;
                if ((model.Bankname != null) && (model.Bankname != ""))
                    oParamBank_Name.Value = model.Bankname;
                else
                    oParamBank_Name.Value = DBNull.Value;
                oParamBank_Name.Size = 100;
                cmd.Parameters.Add(oParamBank_Name);

                OracleParameter oParamLoan_Amount_Req = new OracleParameter("P_LOAN_AMOUNT_REQ", OracleDbType.Varchar2);
                oParamLoan_Amount_Req.Direction = ParameterDirection.Input;
                if ((model.LoanamountReq != null) && (model.LoanamountReq != ""))
                    oParamLoan_Amount_Req.Value = model.LoanamountReq;
                else
                    oParamLoan_Amount_Req.Value = DBNull.Value;
                oParamLoan_Amount_Req.Size = 100;
                cmd.Parameters.Add(oParamLoan_Amount_Req);

                OracleParameter oParamTenure = new OracleParameter("P_TENURE", OracleDbType.Varchar2);
                oParamTenure.Direction = ParameterDirection.Input;
                if ((model.Tenure != null) && (model.Tenure != ""))
                    oParamTenure.Value = model.Tenure;
                else
                    oParamTenure.Value = DBNull.Value;
                oParamTenure.Size = 100;
                cmd.Parameters.Add(oParamTenure);

                OracleParameter oParamInterest = new OracleParameter("P_INTEREST", OracleDbType.Varchar2);
                oParamInterest.Direction = ParameterDirection.Input;
                if ((model.Interest != null) && (model.Interest != ""))
                    oParamInterest.Value = model.Interest;
                else
                    oParamInterest.Value = DBNull.Value;
                oParamInterest.Size = 100;
                cmd.Parameters.Add(oParamInterest);

                OracleParameter oParamProcessing_Fee = new OracleParameter("P_PROCESSING_FEE", OracleDbType.Varchar2);
                oParamProcessing_Fee.Direction = ParameterDirection.Input;
                if ((model.ProcessingFee != null) && (model.ProcessingFee != ""))
                    oParamProcessing_Fee.Value = model.ProcessingFee;
                else
                    oParamProcessing_Fee.Value = DBNull.Value;
                oParamProcessing_Fee.Size = 100;
                cmd.Parameters.Add(oParamProcessing_Fee);

                OracleParameter oParamEMI = new OracleParameter("P_EMI", OracleDbType.Varchar2);
                oParamEMI.Direction = ParameterDirection.Input;
                if ((model.EMI != null) && (model.EMI != ""))
                    oParamEMI.Value = model.EMI;
                else
                    oParamEMI.Value = DBNull.Value;
                oParamEMI.Size = 100;
                cmd.Parameters.Add(oParamEMI);

                OracleParameter oParamTnC_Flage = new OracleParameter("P_TNC_FLAG", OracleDbType.Varchar2);
                oParamTnC_Flage.Direction = ParameterDirection.Input;
                // The terms flag is forwarded as received; validation does not require it.
                if ((model.TnCFlag != null) && (model.TnCFlag != ""))
                    oParamTnC_Flage.Value = model.TnCFlag;
                else
                    oParamTnC_Flage.Value = DBNull.Value;
                oParamTnC_Flage.Size = 100;
                cmd.Parameters.Add(oParamTnC_Flage);

                OracleParameter oParamIP_Address = new OracleParameter("P_IP_ADDRESS", OracleDbType.Varchar2);
                oParamIP_Address.Direction = ParameterDirection.Input;
                // The IP taken from the request body is also passed to the procedure as an input.
                if ((Ip != null) && (Ip != ""))
                    oParamIP_Address.Value = Ip;
                else
                    oParamIP_Address.Value = DBNull.Value;
                oParamIP_Address.Size = 100;
                cmd.Parameters.Add(oParamIP_Address);

                //Add Output Parameters 
                OracleParameter oParamError_Code = new OracleParameter("P_ERROR_CODE", OracleDbType.Varchar2);
                oParamError_Code.Direction = ParameterDirection.Output;
                oParamError_Code.Size = 100;
                cmd.Parameters.Add(oParamError_Code);

                OracleParameter oParamError_Desc = new OracleParameter("P_ERROR_DESC", OracleDbType.Varchar2);
                oParamError_Desc.Direction = ParameterDirection.Output;
                oParamError_Desc.Size = 2000;
                cmd.Parameters.Add(oParamError_Desc);

                OracleParameter oParamLoan_Cat = new OracleParameter("P_LOAN_CAT", OracleDbType.Varchar2);
                oParamLoan_Cat.Direction = ParameterDirection.Output;
                oParamLoan_Cat.Size = 100;
                cmd.Parameters.Add(oParamLoan_Cat);

                OracleParameter oParamDFFlag = new OracleParameter("p_DF_FLAG", OracleDbType.Varchar2);
                oParamDFFlag.Direction = ParameterDirection.Output;
                oParamDFFlag.Size = 100;
                cmd.Parameters.Add(oParamDFFlag);


                // Only output parameters are used; no result set is read from this procedure.
                cmd.ExecuteNonQuery();

                if (cmd.Parameters["P_ERROR_CODE"].Value != DBNull.Value)
                    vwErrCode = cmd.Parameters["P_ERROR_CODE"].Value.ToString();
                // A DBNull error code leaves the status empty, which the submit action treats as
                // failure.
                result = vwErrCode;
                // When an output is DBNull, StrMsg, LoanCat and DFFlag keep whatever values the
                // request carried.
                if (cmd.Parameters["P_ERROR_DESC"].Value != DBNull.Value)
                    model.StrMsg = cmd.Parameters["P_ERROR_DESC"].Value.ToString();
                if (cmd.Parameters["P_LOAN_CAT"].Value != DBNull.Value)
                    model.LoanCat = cmd.Parameters["P_LOAN_CAT"].Value.ToString();
                if (cmd.Parameters["p_DF_FLAG"].Value != DBNull.Value)
                    model.DFFlag = cmd.Parameters["p_DF_FLAG"].Value.ToString();                
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown. The result stays empty unless the
                // failure happened after it was assigned, in which case that code is returned.
                con.Close();
                con.Dispose();
                cmd.Dispose();
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, LoggingService.GetProcParameterString(cmd), "E", Ip);
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Calls the branch procedure with an IFSC code and returns one BankIFSC per row of its
        /// first cursor. Exceptions are logged with the IFSC code and rethrown.
        /// </summary>
        private void getBankBranchInfo(string Ip, string strIFSCcode, out List<BankIFSC> lbrModel)
        {
            lbrModel = new List<BankIFSC>();
            OracleConnection con = new OracleConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalvetroORACLECC"].ConnectionString);
            con.Open();
            OracleCommand cmd = con.CreateCommand();

            try
            {
                // The four parameters must be added in the procedure's declared order, since
                // binding is positional.
                cmd.CommandText = "P_CC_PLCC_BANK_BRANCH_INFO_P";
                cmd.CommandType = CommandType.StoredProcedure;

                OracleParameter oParaIFSC_Cd = new OracleParameter("P_ifsc_cd", OracleDbType.Varchar2);
                oParaIFSC_Cd.Direction = ParameterDirection.Input;
                if ((strIFSCcode != null) && (strIFSCcode != ""))
                    oParaIFSC_Cd.Value = strIFSCcode;
                else
                    oParaIFSC_Cd.Value = DBNull.Value;
                oParaIFSC_Cd.Size = 200;
                cmd.Parameters.Add(oParaIFSC_Cd);

                //Output
                OracleParameter oParaifsc_list = new OracleParameter("p_ifsc_list", OracleDbType.RefCursor);
                oParaifsc_list.Direction = ParameterDirection.Output;
                oParaifsc_list.Size = 2000;
                cmd.Parameters.Add(oParaifsc_list);

                OracleParameter oParabank_info_list = new OracleParameter("P_BANK_INFO_LIST", OracleDbType.RefCursor);
                oParabank_info_list.Direction = ParameterDirection.Output;
                oParabank_info_list.Size = 2000;
                cmd.Parameters.Add(oParabank_info_list);

                OracleParameter oparerror_cd = new OracleParameter("P_ERROR_CD", OracleDbType.Int32);
                oparerror_cd.Direction = ParameterDirection.Output;
                oparerror_cd.Size = 100;
                cmd.Parameters.Add(oparerror_cd);

                OracleParameter oparerror_msg = new OracleParameter("P_ERROR_MSG", OracleDbType.Varchar2);
                oparerror_msg.Direction = ParameterDirection.Output;
                oparerror_msg.Size = 2000;
                cmd.Parameters.Add(oparerror_msg);
                DataTable dt1 = new DataTable();
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                // Filling a single DataTable loads only the first result set, so the rows come
                // from the first ref-cursor parameter, p_ifsc_list. The procedure runs once here,
                // with no separate ExecuteNonQuery.
                da.Fill(dt1);
                foreach (DataRow dr in dt1.Rows)
                {
                    BankIFSC obr = new BankIFSC();
                    // A DBNull bank name or code leaves that property at its default, but the row
                    // is still added to the list.
                    if (dr["BANK_NAME"] != null && dr["BANK_NAME"] != DBNull.Value)
                        obr.Bankname = Convert.ToString(dr["BANK_NAME"]);
                    if (dr["IFSC_CODE"] != null && dr["IFSC_CODE"] != DBNull.Value)
                        obr.IFSCcode = Convert.ToString(dr["IFSC_CODE"]);                    
                    lbrModel.Add(obr);
                }
            }
            catch (Exception ex)
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, "IFSCcode: " + strIFSCcode, "E", Ip);
                // Rethrown, and the public action has no handler, so the exception leaves the API
                // call.
                throw;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Forwards the key fact statement request to KFSService and returns its response. On any
        /// exception, it logs the serialized request and returns res with errorFlag Y and errorDesc
        /// set to Constant.TechnicalError. That res is the fresh empty response unless the service
        /// had already returned one.
        /// </summary>
        [HttpPost]
        [Route("api/getKeyFactorStatement")]
        public KFSRes getKeyFactorStatement(KFSReq model)
        {
            KFSRes res = new KFSRes();
            // This local hides the field, so elapsed time is measured from entry into this action
            // rather than from controller construction.
            DateTime Event_Start_Time = DateTime.Now;
            string result = string.Empty; string strRequest = string.Empty;
            try
            {
                
                key = model.key;
                // Serialized before the service call, so the error log still has the request if
                // the call throws.
                strRequest = JsonConvert.SerializeObject(model);
                
                res = KFSService.KFSRequest(model);
                result = JsonConvert.SerializeObject(res);                

                // Reached only on success; a failed call writes the error log instead of an audit
                // entry.
                ErrorLogging.LogAuditToCCDB("PLCC", MethodBase.GetCurrentMethod().Name, "Response: " + result,
                             Event_Start_Time, DateTime.Now, Convert.ToString((DateTime.Now - Event_Start_Time).TotalSeconds), model.ip);
            }
            catch (Exception Ex)
            {
                // result is empty here unless the failure came after the response was serialized,
                // for example inside the audit logging.
                ErrorLogging.LogErrorToCCDB(Ex, "PLCC", MethodBase.GetCurrentMethod().Name, "Request: " + strRequest+"result : "+result, "E", model.ip);
                res.errorFlag = "Y";
                res.errorDesc = Constant.TechnicalError;
            }
            return res;
        }

        
    }
}
