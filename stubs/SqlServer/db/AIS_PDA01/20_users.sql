-- Sign-in of the account's users (BaseOperatorDal.ValidateUser): FSID is what BaseOperatorDal.GetSID gives
-- for the password named beside it, computed by running that code. t_User itself is in 10_platform.sql.
UPDATE t_User SET FSID = N'/ !3 $D 1 !? %, 00!, %0 /@!A &0 ;0!I &X ' WHERE FUserID = 16394 -- password admin
UPDATE t_User SET FSID = N'/ !3 $D 1 !? %, 00!, %0 /@!P &0 80 R #  ,@ V  ' WHERE FUserID = 16395 -- password pda2026
