-- Stand-in for the bank's Oracle databases: the customer look-up tables of the BCIF database and the
-- loan-on-card procedures of the CC database that PLCCWebAPI calls, in MariaDB's Oracle mode. Every
-- answer is computed from these tables and the inputs. A few sample customers, cards, accounts, other
-- banks and branches ship with it (listed in README.md).
USE plcc_bcif;

CREATE TABLE party_communication_info (
  party_id       VARCHAR(20) PRIMARY KEY,
  pref_mobile_no VARCHAR(15),
  pref_email_id  VARCHAR(100)
);

CREATE TABLE party_individual (
  party_id      VARCHAR(20) PRIMARY KEY,
  date_of_birth DATE
);

INSERT INTO party_communication_info VALUES
  ('100001', '9876543210', 'asha.rao@example.com'),
  ('100002', '9123456780', 'vikram.shah@example.com'),
  ('100003', '9988776655', 'meera.iyer@example.com');
INSERT INTO party_individual VALUES ('100001', '1990-03-05'), ('100002', '1985-08-17'), ('100003', '1948-06-21');

USE plcc_cc;

CREATE TABLE CC_CARD (
  PCN                VARCHAR(19) PRIMARY KEY,
  PARTY_ID           VARCHAR(20) NOT NULL,
  CARD_NAME          VARCHAR(100),
  LOAN_CATEGORY      VARCHAR(10),
  AVAIL_CREDIT_LMT   DECIMAL(15,2),
  OFFER_AMOUNT       DECIMAL(15,2),
  ANNUAL_ROI         DECIMAL(5,2),
  PROCESSING_FEE_PCT DECIMAL(5,2),
  TENURES            VARCHAR(100)
);

CREATE TABLE CC_ACCOUNT (
  COD_ACCT_NO           VARCHAR(20) PRIMARY KEY,
  PARTY_ID              VARCHAR(20) NOT NULL,
  AVAIL_BAL             DECIMAL(15,2),
  COMB_BAL              DECIMAL(15,2),
  NAM_CCY_SHORTCURRENCY VARCHAR(3)
);

CREATE TABLE CC_OTHER_BANK (DESCRIPTION VARCHAR(100) PRIMARY KEY);

CREATE TABLE CC_BANK_BRANCH (
  IFSC_CODE   VARCHAR(11) PRIMARY KEY,
  BANK_NAME   VARCHAR(100),
  BRANCH_NAME VARCHAR(100),
  ADDRESS     VARCHAR(200),
  CITY        VARCHAR(50)
);

CREATE TABLE CC_LOAN_APPLICATION (
  APPLICATION_ID  BIGINT AUTO_INCREMENT PRIMARY KEY,
  CRN             VARCHAR(20),
  CHANNEL_TYPE    VARCHAR(10),
  CREDIT_CARD     VARCHAR(19),
  ACCOUNT         VARCHAR(30),
  IFSC_CODE       VARCHAR(11),
  BANK_NAME       VARCHAR(100),
  LOAN_AMOUNT_REQ DECIMAL(15,2),
  TENURE          VARCHAR(10),
  INTEREST        VARCHAR(20),
  PROCESSING_FEE  VARCHAR(20),
  EMI             VARCHAR(20),
  TNC_FLAG        VARCHAR(1),
  IP_ADDRESS      VARCHAR(100),
  LOAN_CAT        VARCHAR(10),
  DF_FLAG         VARCHAR(1),
  CREATED_AT      TIMESTAMP DEFAULT CURRENT_TIMESTAMP
);

INSERT INTO CC_CARD VALUES
  ('4111111111111111', '100001', 'Platinum Card',  'PLCC', 200000, 150000, 14.00, 2.00, '6,12,24,36'),
  ('5222222222222222', '100001', 'Signature Card', 'PLBQ',  80000,  60000, 13.00, 1.50, '12,24'),
  ('4333333333333333', '100002', 'Gold Card',      'PLCC', 120000, 100000, 15.50, 2.50, '6,12,18,24');
INSERT INTO CC_ACCOUNT VALUES ('1234567890123', '100001', 50000, 75000, 'INR');
INSERT INTO CC_OTHER_BANK VALUES ('Axis Bank'), ('HDFC Bank'), ('ICICI Bank'), ('State Bank of India');
INSERT INTO CC_BANK_BRANCH VALUES
  ('SBIN0000691', 'State Bank of India', 'New Delhi Main', '11 Parliament Street', 'New Delhi'),
  ('HDFC0000060', 'HDFC Bank', 'Fort', 'Maneckji Wadia Building, Fort', 'Mumbai'),
  ('ICIC0000104', 'ICICI Bank', 'Bandra Kurla Complex', 'ICICI Bank Towers, BKC', 'Mumbai'),
  ('UTIB0000004', 'Axis Bank', 'Koramangala', '80 Feet Road, Koramangala', 'Bengaluru');

-- Strict, so that, as in Oracle, a number that can't be read raises an error.
SET sql_mode = 'ORACLE,STRICT_ALL_TABLES';
DELIMITER //

-- Loan offer for a card. Cursors come back as result sets in this order: the party's cards, the offer
-- for the card, other banks (only when the party holds no account with the bank), the party's accounts.
CREATE OR REPLACE PROCEDURE P_CC_LOANONCARD_DATA_PN(
  P_CRN IN VARCHAR2, P_CREDIT_CARD IN VARCHAR2, P_CHANNEL_TYPE IN VARCHAR2, P_TENURE IN VARCHAR2, P_AMOUNT IN VARCHAR2,
  P_EMI OUT VARCHAR2, P_PROCESSING_FEE OUT VARCHAR2, P_TENURE_LIST OUT VARCHAR2, P_CC_LIST_FLG OUT VARCHAR2,
  P_LOAN_OD_FLG OUT VARCHAR2, P_BANK_NAMES_LIST_FLG OUT VARCHAR2, P_APPROVED_FLG OUT VARCHAR2, p_card_name OUT VARCHAR2,
  P_ERROR_CODE OUT VARCHAR2, P_ERROR_DESC OUT VARCHAR2, p_roi OUT VARCHAR2, p_max_amount OUT DECIMAL,
  P_LOAN_CAT OUT VARCHAR2, p_account_list_flg OUT VARCHAR2)
AS
  v_cards NUMBER; v_accounts NUMBER; v_found NUMBER; v_bank_flg VARCHAR2(1);
  v_amount DECIMAL(15,2); v_tenure INT; v_monthly DOUBLE; v_roi DECIMAL(5,2); v_fee_pct DECIMAL(5,2); v_limit DECIMAL(15,2);
BEGIN
  SELECT COUNT(*) INTO v_cards FROM CC_CARD WHERE PARTY_ID = P_CRN;
  SELECT COUNT(*) INTO v_accounts FROM CC_ACCOUNT WHERE PARTY_ID = P_CRN;
  SELECT COUNT(*) INTO v_found FROM CC_CARD WHERE PARTY_ID = P_CRN AND PCN = P_CREDIT_CARD;
  v_bank_flg := CASE WHEN v_cards > 0 AND v_accounts = 0 THEN 'Y' ELSE 'N' END;
  P_CC_LIST_FLG := CASE WHEN v_cards > 0 THEN 'Y' ELSE 'N' END;
  p_account_list_flg := CASE WHEN v_accounts > 0 THEN 'Y' ELSE 'N' END;
  P_BANK_NAMES_LIST_FLG := v_bank_flg;
  P_LOAN_OD_FLG := 'N';

  IF v_cards = 0 THEN
    P_ERROR_CODE := 'PCDE0001';
    P_ERROR_DESC := 'No credit card found for the customer';
  ELSIF v_found = 0 THEN
    P_ERROR_CODE := 'PCDE0002';
    P_ERROR_DESC := 'The credit card does not belong to the customer';
  ELSE
    SELECT CARD_NAME, LOAN_CATEGORY, TENURES, ANNUAL_ROI, PROCESSING_FEE_PCT, AVAIL_CREDIT_LMT,
           COALESCE(NULLIF(TRIM(P_AMOUNT), ''), OFFER_AMOUNT)
      INTO p_card_name, P_LOAN_CAT, P_TENURE_LIST, v_roi, v_fee_pct, v_limit, v_amount
      FROM CC_CARD WHERE PCN = P_CREDIT_CARD;
    v_tenure := CAST(NULLIF(TRIM(P_TENURE), '') AS UNSIGNED);
    v_monthly := v_roi / 1200;
    p_roi := v_roi;
    p_max_amount := v_limit;
    P_PROCESSING_FEE := ROUND(v_amount * v_fee_pct / 100, 2);
    IF v_tenure IS NULL OR v_tenure = 0 THEN
      P_EMI := 'null';
    ELSE
      P_EMI := ROUND(v_amount * v_monthly * POWER(1 + v_monthly, v_tenure) / (POWER(1 + v_monthly, v_tenure) - 1), 2);
    END IF;
    P_APPROVED_FLG := CASE WHEN v_amount <= v_limit THEN 'Y' ELSE 'N' END;
    P_ERROR_CODE := 'PCDI0000';
    P_ERROR_DESC := 'Success';
  END IF;

  SELECT PCN, CARD_NAME FROM CC_CARD WHERE PARTY_ID = P_CRN ORDER BY PCN;
  SELECT OFFER_AMOUNT AS AMOUNT, LOAN_CATEGORY, AVAIL_CREDIT_LMT FROM CC_CARD WHERE PARTY_ID = P_CRN AND PCN = P_CREDIT_CARD;
  SELECT DESCRIPTION FROM CC_OTHER_BANK WHERE v_bank_flg = 'Y' ORDER BY DESCRIPTION;
  SELECT COD_ACCT_NO, AVAIL_BAL, COMB_BAL, NAM_CCY_SHORTCURRENCY FROM CC_ACCOUNT WHERE PARTY_ID = P_CRN ORDER BY COD_ACCT_NO;
END;
//

-- Stores a loan application when the card can grant it; P_ERROR_CODE 'PCDI0000' tells that it was stored.
CREATE OR REPLACE PROCEDURE P_CC_LOANONCARD_DATA_INS1(
  P_CRN IN VARCHAR2, P_CHANNEL_TYPE IN VARCHAR2, P_CREDIT_CARD IN VARCHAR2, P_ACCOUNT IN VARCHAR2, P_IFSC_CODE IN VARCHAR2,
  P_BANK_NAME IN VARCHAR2, P_LOAN_AMOUNT_REQ IN VARCHAR2, P_TENURE IN VARCHAR2, P_INTEREST IN VARCHAR2,
  P_PROCESSING_FEE IN VARCHAR2, P_EMI IN VARCHAR2, P_TNC_FLAG IN VARCHAR2, P_IP_ADDRESS IN VARCHAR2,
  P_ERROR_CODE OUT VARCHAR2, P_ERROR_DESC OUT VARCHAR2, P_LOAN_CAT OUT VARCHAR2, p_DF_FLAG OUT VARCHAR2)
AS
  v_found NUMBER; v_own_account NUMBER; v_limit DECIMAL(15,2); v_amount DECIMAL(15,2); v_party VARCHAR2(20);
BEGIN
  SELECT COUNT(*) INTO v_found FROM CC_CARD WHERE PCN = P_CREDIT_CARD;
  IF v_found = 0 THEN
    P_ERROR_CODE := 'PCDE0002';
    P_ERROR_DESC := 'Credit card not found';
  ELSE
    SELECT PARTY_ID, LOAN_CATEGORY, AVAIL_CREDIT_LMT INTO v_party, P_LOAN_CAT, v_limit FROM CC_CARD WHERE PCN = P_CREDIT_CARD;
    v_amount := CAST(P_LOAN_AMOUNT_REQ AS DECIMAL(15,2));
    IF v_amount > v_limit THEN
      P_ERROR_CODE := 'PCDE0003';
      P_ERROR_DESC := 'The requested amount exceeds the available credit limit of ' || v_limit;
    ELSE
      -- DF: the loan is disbursed to an account that the party does not hold with the bank.
      SELECT COUNT(*) INTO v_own_account FROM CC_ACCOUNT WHERE PARTY_ID = v_party AND COD_ACCT_NO = P_ACCOUNT;
      p_DF_FLAG := CASE WHEN v_own_account = 0 THEN 'Y' ELSE 'N' END;
      INSERT INTO CC_LOAN_APPLICATION (CRN, CHANNEL_TYPE, CREDIT_CARD, ACCOUNT, IFSC_CODE, BANK_NAME, LOAN_AMOUNT_REQ, TENURE,
                                       INTEREST, PROCESSING_FEE, EMI, TNC_FLAG, IP_ADDRESS, LOAN_CAT, DF_FLAG)
      VALUES (P_CRN, P_CHANNEL_TYPE, P_CREDIT_CARD, P_ACCOUNT, P_IFSC_CODE, P_BANK_NAME, v_amount, P_TENURE,
              P_INTEREST, P_PROCESSING_FEE, P_EMI, P_TNC_FLAG, P_IP_ADDRESS, P_LOAN_CAT, p_DF_FLAG);
      P_ERROR_CODE := 'PCDI0000';
      P_ERROR_DESC := 'Loan application ' || LAST_INSERT_ID() || ' stored';
    END IF;
  END IF;
END;
//

-- Bank branch look-up by IFSC code: the branches as (BANK_NAME, IFSC_CODE) first, then the branch's
-- bank details.
CREATE OR REPLACE PROCEDURE P_CC_PLCC_BANK_BRANCH_INFO_P(P_ifsc_cd IN VARCHAR2, P_ERROR_CD OUT NUMBER, P_ERROR_MSG OUT VARCHAR2)
AS
  v_found NUMBER;
BEGIN
  SELECT COUNT(*) INTO v_found FROM CC_BANK_BRANCH WHERE IFSC_CODE = UPPER(TRIM(P_ifsc_cd));
  P_ERROR_CD := CASE WHEN v_found > 0 THEN 0 ELSE 1 END;
  P_ERROR_MSG := CASE WHEN v_found > 0 THEN 'Success' ELSE 'No branch found for the IFSC code' END;
  SELECT BANK_NAME, IFSC_CODE FROM CC_BANK_BRANCH WHERE IFSC_CODE = UPPER(TRIM(P_ifsc_cd));
  SELECT BANK_NAME, BRANCH_NAME, ADDRESS, CITY FROM CC_BANK_BRANCH WHERE IFSC_CODE = UPPER(TRIM(P_ifsc_cd));
END;
//
DELIMITER ;
