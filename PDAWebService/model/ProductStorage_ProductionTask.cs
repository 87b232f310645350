/*
 * A property-only data holder with no behaviour; members left unset read 0, false or null.
 */
namespace PDAWebService.model
{
    public class ProductStorage_ProductionTask
    {
        public int FItemID { get; set; }   
      
        public string FItemName { get; set; } 
       
        public string FNumber { get; set; } 
     
        public string FModel { get; set; } 
      
        public int FUnitID { get; set; }    
    
        public string FUnitName { get; set; }   
       
        public decimal FInventory { get; set; }    
      
        public decimal FAuxQty { get; set; } 
       
        /// <summary>
        /// Fdate is a string, so no date parsing or format check happens in this class.
        /// </summary>
        public string Fdate { get; set; } 
      
        public int FSPID { get; set; } 
        
        public string FStockPlaceName { get; set; }  
     
        /// <summary>
        /// FDefaultLoc is a plain int here, not int? as in Allocation_Invln, so an unassigned value
        /// reads 0 and cannot be told apart from an explicit 0.
        /// </summary>
        public int FDefaultLoc { get; set; } 
        
        public string FSTockName { get; set; } 
    
        public int FCustID { get; set; }
      
        public string FCustID_DSPName { get; set; }
       
        public int FAuxClassID { get; set; }
      
        /// <summary>
        /// The batch value is held in asFBatchNo. This class has no FBatchNo member, so code that
        /// reads FBatchNo from other classes cannot use the same name here.
        /// </summary>
        public string asFBatchNo { get; set; }
       
        public bool FISKFPeriod { get; set; }
      
        public decimal FKFPeriod { get; set; }    
       
        public decimal FAuxPrice { get; set; }     
      
        public int FAuxPropID { get; set; }   
        
        public bool FBatchManager { get; set; }  
       
        public string FAuxName { get; set; }    
    
        public int FInterID { get; set; } 
       
        public int FSourTranTypeID { get; set; }   
       
        public int FSourEntryID { get; set; }     
       
        public string FSourBillNo { get; set; } 
      
        public string FOrderBillNo { get; set; }
      
        public int FOrderEntryID { get; set; } 
       
        public int FOrderInterID { get; set; }

        public string FWorkShopName { get; set; }

        public string FWorkShopNumber { get; set; }
      
        public string FICMOBillNo { get; set; }
        
        public int FICMOInterID { get; set; }
      
        public bool FIsSnManage { get; set; }
        
        /// <summary>
        /// Spelled FBarcode with a lower-case c, unlike FBarCode in Allocation_Invln;
        /// case-sensitive name matching treats them as different names.
        /// </summary>
        public string FBarcode { get; set; }
       
        public int FSerialClassID { get; set; }
      
        public string FAuxBarCode { get; set; }
      
        public string FNote { get; set; }
    }
}
