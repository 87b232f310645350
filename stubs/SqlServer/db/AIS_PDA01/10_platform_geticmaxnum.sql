-- A procedure needs a batch of its own. Next internal ID of a table (CodeRule.GetMaxBillID): IcMaxNum keeps the last one given out.
CREATE PROCEDURE GetICMaxNum @TableName varchar(50), @FInterID int OUTPUT, @Increment int = 1, @UserID int = 0
AS
BEGIN
  SET @FInterID = NULL
  SELECT @FInterID = FMaxNum FROM IcMaxNum WHERE FTableName = @TableName
  IF @FInterID IS NULL
  BEGIN
    SET @FInterID = 0
    INSERT INTO IcMaxNum (FTableName, FMaxNum) VALUES (@TableName, 0)
  END
  SET @FInterID = @FInterID + @Increment
  UPDATE IcMaxNum SET FMaxNum = @FInterID WHERE FTableName = @TableName
END
