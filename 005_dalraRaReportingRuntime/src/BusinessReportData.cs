using System.Collections;
using System.Text;

namespace dalraRa.ReportingRuntime {
   /// <summary>
   /// Container for branded branch and store attribute information
   /// </summary>
   public class BusinessReportData {
      public readonly ArrayList Businesses = new ArrayList();

      /// <summary>
      /// Appends records from brd whose concatenated values do not match any record already held.
      /// Incoming records are not added to the lookup, so duplicates within brd itself are all
      /// appended.
      /// </summary>
      public void AppendNoDuplicates(BusinessReportData brd) {
         // Store all businesses in a hash table
         
         Hashtable brands = new Hashtable();
         foreach(ArrayList record in this.Businesses) {
            string hash = GenerateHash(record);
            if (!brands.Contains(hash)) {
               brands.Add(hash, hash);
            }
         }

         // Append all businesses that do not have an equivalent in business
         foreach(ArrayList record in brd.Businesses) {
            string hash = GenerateHash(record);
            if (!brands.Contains(hash)) {
               // Stores a shallow copy so later changes to brd's list do not change this one.
               Businesses .Add(record.Clone());
            }
         }
      }

      /// <summary>
      /// Joins the item strings with no separator and skips nulls, so ["ab","c"] and ["a","bc"]
      /// give the same key and count as duplicates.
      /// </summary>
      private static string GenerateHash(ArrayList record) {
         StringBuilder brand = new StringBuilder();
         foreach(object item in record) {
            if (item != null) {
               brand.Append(item.ToString());
            }
         }

         return brand.ToString();
      }

      public BusinessReportData() {
      }
   }
}
