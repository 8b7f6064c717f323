/*
 * Keeps the cached product array on App in step with local adds, edits and deletes. Each method
 * returns without effect when the product or the cache is null. Adds and deletes copy the array
 * into a list and then store a new array.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;

namespace mInventory
{
    public static class ModelUpdate
    {
        private static App MyApp = Application.Current as App;

        //Products
        public static void AddProduct(Product product)
        {
            if(product == null || MyApp.Products == null)
            {
                return;
            }

            List<Product> prds = new List<Product>(MyApp.Products);
            prds.Add(product);
            MyApp.Products = prds.ToArray();
        }

        public static void UpdateProduct(Product product)
        {
            if (product == null || MyApp.Products == null)
            {
                return;
            }

            // Fields are copied in place onto every cached product with this pr_id, so existing
            // references to those objects see the change.
            foreach (Product prd in MyApp.Products)
            {
                if (prd.pr_id == product.pr_id)
                {
                    prd.pr_name = product.pr_name;
                    prd.pr_details = product.pr_details;
                    prd.pr_account_id = product.pr_account_id;
                    prd.pr_creation_date = product.pr_creation_date;
                    prd.pr_location_id = product.pr_location_id;
                }
            }
        }

        public static void DeleteProduct(Product product)
        {
            if (product == null || MyApp.Products == null)
            {
                return;
            }

            List<Product> prds = new List<Product>(MyApp.Products);
            // Single throws when no cached product, or more than one, has this pr_id.
            prds.Remove(prds.Single(s => s.pr_id == product.pr_id));
            MyApp.Products = prds.ToArray();
        }
    }
}
