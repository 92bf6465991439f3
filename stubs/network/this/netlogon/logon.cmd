logon script
