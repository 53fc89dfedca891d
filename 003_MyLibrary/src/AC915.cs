using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using GarveVia.API;
using GarveVia.Auxiliary;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace MyLibrary
{
    /// <summary>
    /// THE MAIN TOOL CLASS
    /// 
    /// This code block is a key section of the tool.
    /// For customization, consider altering the booting class "MyLibrary.cs".
    /// </summary>
    public class AC915
    {
        // Tool id & sql version
        private readonly string _sqlVersion = "1.7.0";          // The sql version within this tool operates
        private readonly int _toolId = 915;                     // The tool id for local server security check - This is provided from AppisCAD Store upon publishing.

        // The local password
        private readonly string _localpass;
        // The registry path related to this specific tool
        private string _toolRegPath;
        // The library stored locally registry "_toolRegPath/library_hierarchy"
        private List<object> _library;
        // The indexes of product ids stored locally in registry "_toolRegPath/prodidx"
        private List<int> _prodidx;
        // The listbox 5 product ids in respect of "_prodidx"
        private List<int> _lst5i;
        // The outdated product ids within the above list "_lst5i"
        private List<int> _lst5iu;
        // The entire distinct product ids within the library
        private List<int> _productids;
        // The current unit
        private string _sunits;
        // Current view
        private string _curView;

        public CallBack Client;
        public Forms.LibraryForm libraryDlg;
        /// <summary>
        /// MAIN CLASS CONSTRUCTOR
        /// Initialize the local parameters
        /// Initialize the Callback Class
        /// </summary>
        /// <param name="localpass"></param>
        /// <exception cref="UnauthorizedAccessException"></exception>
        public AC915(string localpass)
        {
            // The constructor accepts only this exact key and throws before any registry read or
            // client creation happens otherwise.
            if (localpass != "localkey155454") throw new UnauthorizedAccessException("Unauthorized access attempt detected.");
            _localpass = localpass;
            // Parameters are loaded before the client is built, so a failure while reading the
            // registry leaves Client null.
            InitiateParameters();
            Client = new CallBack(localpass, _toolId, _sqlVersion);
        }

        /// <summary>
        /// PUBLIC Getter/Setter PROPERTIES    
        /// </summary>
        public int ToolId { get => _toolId; }
        public string SqlVersion { get => _sqlVersion; }

        public List<object> Library { get => _library; set => _library = value; }
        public List<int> ProdIdx { get => _prodidx; set => _prodidx = value; }
        public List<int> Lst5i { get => _lst5i; set => _lst5i = value; }
        public List<int> Lst5iu { get => _lst5iu; set => _lst5iu = value; }
        public List<int> ProductIds { get => _productids; set => _productids = value; }
        public string Units { get => _sunits; set => _sunits = value; }
        public string CurrentView { get => _curView; set => _curView = value; }

        /// <summary>
        /// PUBLIC METHODS
        /// </summary>
        public void InitiateParameters()
        {
            // The registry path must be set first because every getter below reads from it.
            _toolRegPath = AppUtil.GetRegistryPath(_toolId);
            // The library must load before the prodidx, because ValidateProdIdx checks the stored
            // ids against _library.
            _library = GetLibrary();
            _prodidx = GetProdIdx();
            // ListBox5i filters on the first four prodidx values, so it must run after _prodidx is
            // set.
            _lst5i = ListBox5i();
            // ListBox5iu walks _lst5i, so this line must come after the one above.
            _lst5iu = ListBox5iu();
            _sunits = DrawingUtil.GetUnit();
            _curView = GetCurrentView();
            // This is null when the library is missing or empty, so callers of _productids must
            // check for null.
            _productids = GetProductIds();
        }

        /// <summary>
        /// PURPOSE: Loads the Blocks Library form in a modal context.
        /// This method opens the Blocks Library form, allowing the user to browse and select
        /// blocks from the library.
        /// </summary>
        /// <param name="productId">
        /// The ID of the product whose blocks are to be viewed in the library.
        /// </param>
        /// <returns>
        /// Returns the result code of the form.
        /// </returns>
        public int LoadBlocksLibraryForm(int productId)
        {
            using (var dlg = new Forms.BlocksLibraryForm(productId))
            {
                dlg.ShowDialog();
                return dlg.OutRes;
            }
        }
        /// <summary>
        /// Get the library multi-dimensional list object stored in registry and convert it to List<object>
        /// </summary>
        /// <returns></returns>
        public List<object> GetLibrary()
        {
            // An empty value is treated as no library at all, so callers see null and not an empty
            // list.
            var value = RegistryUtil.GetReg( _toolRegPath, "library_hierarchy" );
            if (value == null || value.ToString() == string.Empty)
                return null;

            // A stored value that is not a List<object> also yields null.
            return value as List<object>;
        }

        /// <summary>
        /// Get the list of prodidx stored locally
        /// </summary>
        /// <returns></returns>
        public List<int> GetProdIdx()
        {
            var value = RegistryUtil.GetReg( _toolRegPath, "prodidx" );
            if (value == null)
            {
                // On first use the registry is seeded with five zeros, so later reads find a
                // value.
                RegistryUtil.SetReg(_toolRegPath, "prodidx", "(0 0 0 0 0)");
                return new List<int>() { 0, 0, 0, 0, 0 };
            }

            if (value is List<object> objectList)
            {
                // Non-int items are dropped here, so a list with fewer than five ints makes
                // ValidateProdIdx index past the end.
                return ValidateProdIdx(objectList.OfType<int>().ToList());
            }
            return new List<int>() { 0, 0, 0, 0, 0 };
        }

        /// <summary>
        /// Validates the combination of product IDs (prodidx) stored in the registry.
        /// </summary>
        /// <param name="prodidx"></param>
        /// <returns></returns>
        public List<int> ValidateProdIdx(List<int> prodidx)
        {
            // Without a library nothing can be validated, so the selection resets to all zeros.
            if (_library != null)
            {
                var validPrefix = new List<int>();
                var currentPrefix = new List<int>();
                
                // The prefix grows one level at a time, and validPrefix keeps the longest prefix
                // found in some entry. For example, with [3,4,9,0,0], if [3,4] exists but [3,4,9]
                // does not, the loop goes on and the result stays [3,4,0,0,0].
                for (var depth = 1; depth <= 5; depth++)
                {
                    // Add the next value in prodidx to the current prefix
                    currentPrefix.Add(prodidx[depth - 1]);

                    // Check if the current prefix combination exists in the library
                    foreach (List<object> entry in _library)
                    {
                        var validCombination = new List<int>();
                        for (var id = 0; id < depth; id++)
                        {
                            // Each level takes five slots, and the id sits at offset 3: level 1 at
                            // index 3, level 2 at 8, up to level 5 at 23.
                            if (entry[id * 5 + 3] is int idValue)
                            {
                                validCombination.Add(idValue);
                            }
                        }

                        // A non-int slot is skipped, which shortens validCombination so the entry
                        // cannot match at this depth.
                        if (validCombination.SequenceEqual(currentPrefix))
                        {
                            validPrefix = new List<int>(currentPrefix);
                            break;
                        }
                    }
                }

                // If no valid combination is found, start with zero
                if (validPrefix.Count == 0) validPrefix.Add(0);

                // Ensure the result has exactly 5 items (fill remaining with zeros)
                while (validPrefix.Count < 5)
                {
                    validPrefix.Add(0);
                }

                return validPrefix;
            }
            return new List<int>() { 0, 0, 0, 0, 0 };
        }

        /// <summary>
        /// Get the desired listbox that matches the provided id.
        /// </summary>
        /// <param name="listBoxNumber"></param>
        /// <returns></returns>
        public string[] ListBoxArray(int listBoxNumber)
        {
            // A null result means "no list", which is different from an empty array.
            if (_library == null || !_library.Any())
            {
                return null;
            }

            // Dictionary to hold unique products
            var uniqueProducts = new Dictionary<int, string>();

            // Get the relevant prodids for the current level (e.g., prodidx[0] for the first level, etc.)
            var relevantProdids = _prodidx.GetRange(0, listBoxNumber - 1);   // Skip the level of the list requested

            foreach (var item in _library)
            {
                if (item is List<object> entry)
                {
                    // Check for matching prodids based on listBoxNumber
                    if (listBoxNumber == 1)
                    {
                        // For the first level, there are no prior conditions, only the first prodid
                        var prodId = (int)entry[(listBoxNumber) * 5 - 2];    // Retrieve the product id from the list
                        // Level n keeps its id at n*5-2 and its name at n*5-1. For level 1 that is
                        // indexes 3 and 4.
                        var productName = (string)entry[(listBoxNumber) * 5 - 1];
                        // Add the product ID and name to the dictionary if it's not already present
                        if (!uniqueProducts.ContainsKey(prodId))
                        {
                            // When two ids are the same, the first entry's name wins.
                            uniqueProducts.Add(prodId, productName);
                        }
                    }
                    else
                    {
                        // Build a list of prodids for the current evaluation
                        var currentProdids = new List<int>();
                        for (var id = 0; id < listBoxNumber - 1; id++)
                        {
                            currentProdids.Add((int)entry[id * 5 + 3]); // e.g. [3, 4, 3, ...]
                        }

                        // Check if the relevant prodids match
                        if (currentProdids.SequenceEqual(relevantProdids))   // e.g. if [3, 4, 3] == [3, 4, 3]
                        {
                            var prodId = (int)entry[listBoxNumber * 5 - 2];
                            var productName = (string)entry[listBoxNumber * 5 - 1];

                            // Add the product ID and name to the dictionary if it's not already present
                            if (!uniqueProducts.ContainsKey(prodId))
                            {
                                uniqueProducts.Add(prodId, productName);
                            }
                        }
                    }
                }
            }

            // Sort the product names by their product ids
            var sortedProductNamesArray = uniqueProducts.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToArray();

            return sortedProductNamesArray;
        }

        /// <summary>
        /// Get the listbox 5 according to the first 4 prodidx.
        /// </summary>
        /// <returns></returns>
        public List<int> ListBox5i()
        {
            if (_library == null || !_library.Any())
            {
                return new List<int>();
            }

            // Dictionary to hold unique products
            var uniqueProducts = new Dictionary<int, int>();

            // Get the relevant prodids for the current level (e.g., prodidx[0] for the first level, etc.)
            var relevantProdids = _prodidx.GetRange(0, 4);      // The first four product ids are treated here, for 5 is the output desired

            foreach (var item in _library)
            {
                if (item is List<object> entry)
                {
                    {
                        // Build a list of prodids for the current evaluation
                        var currentProdids = new List<int>();
                        for (var id = 0; id < 4; id++)
                        {
                            currentProdids.Add((int)entry[id * 5 + 3]); // e.g. [3, 4, 3, ...]
                        }

                        // Check if the relevant prodids match
                        if (currentProdids.SequenceEqual(relevantProdids))   // e.g. if [3, 4, 3] == [3, 4, 3]
                        {
                            // Index 23 is the level-5 id slot and is used as the ordering key
                            // here, while index 21 holds the product id.
                            var childIdx = (int)entry[23];        // The ordering key of the entry
                            var prodId = (int)entry[21];          // The product id of the entry

                            // Add the product ID to the dictionary if its key is not already present
                            if (!uniqueProducts.ContainsKey(childIdx))
                            {
                                // When two entries share an ordering key, only the first entry's
                                // product id is kept.
                                uniqueProducts.Add(childIdx, prodId);
                            }
                        }
                    }
                }
            }

            // Sort the product ids by their keys
            var sortedProductIds = uniqueProducts.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();

            return sortedProductIds;
        }

        public List<int> ListBox5iu()
        {
            var toBeUpdated = new List<int>();
            foreach (var product in _lst5i)
            {
                // Every product in list 5 is checked one by one. The result keeps the order of
                // _lst5i.
                if (!AppUtil.IsUpToDate(product))
                {
                    toBeUpdated.Add( product );
                }
            }
            return toBeUpdated;
        }

        /// <summary>
        /// Get the product ids stored in the "Plgs" registry value
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPlgs()
        {
            var value = RegistryUtil.GetReg(_toolRegPath, "Plgs");
            if (value != null && value is string[] plgs)
            {
                var plg = new Dictionary<string, string>();
                // The array values are joined with spaces into the "act_prodids" field sent to the
                // server.
                var prodIds = string.Join(" ", plgs);
                plg.Add("act_prodids", prodIds);
                return plg;
            }
            return null;
        }

        /// <summary>
        /// Get the current active view (PLAN/ISO)
        /// </summary>
        /// <returns></returns>
        public string GetCurrentView()
        {
            var value = RegistryUtil.GetReg(_toolRegPath, "cur_view");
            if (value == null)
            {
                RegistryUtil.SetReg(_toolRegPath, "cur_view", "plan");
                return "plan";
            }
            // A stored value that is not a string yields null, not "plan".
            return value as string;
        }

        /// <summary>
        /// Given the productId in question, this method returns the library entry that matches it
        /// and whose type and subtype are not "ALL".
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public List<object> GetProductCategories(int productId)
        {
            if (_library == null || !_library.Any())
            {
                return null;
            }

            // Only an entry whose fields at indexes 14 and 20 are not "ALL" counts, so a product
            // listed only under "ALL" returns null.
            return _library.FirstOrDefault(item =>
            {
                if (item is List<object> entry)
                {
                    if (entry[21] is int prodId)
                    {
                        return prodId == productId &&
                               entry[14].ToString() != "ALL" &&
                               entry[20].ToString() != "ALL";
                    }
                }
                return false;
            }) as List<object>;
        }

        /// <summary>
        /// Returns the ProductId (integer) based on the given product name from the tool library.
        /// </summary>
        /// <param name="productName">
        /// The name of the product to search for (not case-sensitive).
        /// </param>
        /// <returns>
        /// The integer ProductId if found; null if the library is empty; otherwise, returns 0.
        /// </returns>
        public int? GetProductId(string productName)
        {
            if (_library == null || !_library.Any())
            {
                return null;
            }

            List<object> productInfo = _library
                .FirstOrDefault(item =>
                {
                    if (item is List<object> entry)
                    {
                        // A null at index 24 or a null productName throws here.
                        return entry[24].ToString().ToLower() == productName.ToLower();
                    }
                    return false;
                }) as List<object>;

            if (productInfo != null && productInfo.Any())
            {
                return (int)productInfo[21];

            }
            // 0 means the library is loaded but has no matching name, while null means there is no
            // library.
            return 0;
        }
        /// <summary>
        /// Updates the given product and returns its id when it is up to date.
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="reportReceiver"></param>
        /// <returns></returns>
        public async Task<int?> UpdateProductId_dev00(int productId, IProgress<ReportFormat> reportReceiver)
        {
            await ImportUserLibrary(reportReceiver, productId);        // Get the relevant new product equipped with internal product(s)
            AppUtil.ResetRegistry(productId);
            if (AppUtil.IsUpToDate(productId)) return productId;
            return null;
        }

        /// <summary>
        /// Updates the given product and returns its id when it is up to date.
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="reportReceiver"></param>
        /// <returns></returns>
        public async Task<int?> UpdateProductId(int productId, IProgress<ReportFormat> reportReceiver)
        {
            // The import deletes the old product once the server has answered, so the fresh
            // resources replace it instead of sitting next to it, and a failed request keeps it.
            await ImportUserLibrary(reportReceiver, productId);        // Get the relevant new product equipped with internal product(s)
            AppUtil.ResetRegistry(productId);       // Reset registry with local blocks
            // Null means the product is still outdated after the import.
            if (AppUtil.IsUpToDate(productId)) return productId;
            return null;
        }

        /// <summary>
        /// Returns all the distinct ProductIds within the _library.
        /// </summary>
        public List<int> GetProductIds()
        {
            if (_library == null || !_library.Any())
            {
                return null;
            }

            // Create a List to store unique ProductIds
            List<int> productIdSet = new List<int>();

            // Iterate through the _library
            foreach (var item in _library)
            {
                // Cast the item to List<object>
                if (item is List<object> entry)
                {
                    // Get the ProductId and add it to the list if it is unique
                    var productId = (int)entry[21];
                    // Insertion order is kept, so the ids follow the order of the library entries.
                    if (!productIdSet.Contains(productId)) productIdSet.Add(productId);
                }
            }

            return productIdSet;
        }

        /// <summary>
        /// Retrieves all distinct product names from the _library.
        /// </summary>
        public List<string> GetProductNames()
        {
            if (_library == null || !_library.Any())
            {
                return null;
            }

            // Create a List to store unique product names
            var productNameList = new List<string>();

            // Iterate through the _library
            foreach (var item in _library)
            {
                // Cast the item to List<object>
                if (item is List<object> entry)
                {
                    // Get the Product Name
                    string name = (string)entry[24];

                    // Add the name to the list only if it is unique
                    if (!productNameList.Contains(name))
                    {
                        productNameList.Add(name);
                    }
                }
            }

            return productNameList;
        }

        public string MatchProductNames(string searchText)
        {
            // Convert the search text to lower case for case-insensitive matching
            string lowerSearchText = searchText.ToLower();

            // Split the search string into individual words
            List<string> searchWords = lowerSearchText.Split(' ').ToList();

            // Get the products from your method
            List<string> products = GetProductNames();

            // Split each product name into a list of words
            List<List<string>> productWords = products?.Select( name => name.ToLower().Split(' ').ToList() ).ToList();

            // The check runs after the Select above, which is safe because products?. leaves
            // productWords null when products is null.
            if (products == null || products.Count == 0) return "No items match your search.";

            // Iterate over decreasing subsets of the search words
            for (int depth = searchWords.Count; depth > 0; depth--)
            {
                // Get all combinations of words at the current depth
                var combinations = ToolKit.GetPermutations(searchWords, depth).Select(p => p.ToList()).ToList();

                // Iterate over each product to see if it matches any of the combinations
                foreach (var productWordsList in productWords)
                {
                    foreach (var combination in combinations)
                    {
                        // Check if all combination words are in the product name
                        if (combination.All(word => productWordsList.Contains(word)))
                        {
                            // The match is returned lower-cased and rebuilt from its words, not in
                            // the library's original spelling.
                            return string.Join(" ", productWordsList);
                        }
                    }
                }
            }

            // If no matching combinations are found
            return "No items match your search.";
        }

        /// <summary>
        /// Given a product Id input, this function updates the product when it is outdated.
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public async Task<int?> WarmUpProductId(int productId, IProgress<ReportFormat> reportReceiver)
        {
            int? status = productId;
            // Only products that InitiateParameters marked outdated are re-imported. Any other id
            // is returned as it is.
            if (_lst5iu.Contains(productId))
            {
                status = await UpdateProductId(productId, reportReceiver);
            }
            return status;
        }

        /// <summary>
        /// Imports the bundle library and downloads its resources
        /// </summary>
        /// <param name="reportReceiver"></param>
        /// <returns></returns>
        public async Task<int> ImportBundleLibrary(IProgress<ReportFormat> reportReceiver)
        {
            var response = await Client.PostRequest("get_bundle_library", reportReceiver);
            var status = Client.SetRegResponse(response);
            status = Client.ControlResponse(status, reportReceiver);
            // Each server action has its own success code: bundle 55, added Plgs 60, user library
            // 80, after remove 70, after add 60.
            if (status == 55)
            {
                // The parameters are reloaded from the registry the server response just wrote, so
                // _productids reflects the new library.
                InitiateParameters();
                // _productids is null when the library comes back empty, which leaves no resources
                // to download.
                var resources = _productids?.SelectMany(prodid => AppUtil.GetResources(prodid)).ToList();
                await FileUtil.DownloadMultipleFilesAsync(resources, reportReceiver);
            }
            return status;
        }

        public async Task<int> ImportBasicLibrary_tobedeleted(IProgress<ReportFormat> reportReceiver)
        {
            var response = await Client.PostRequest("get_basic_library", reportReceiver);
            var status = Client.SetRegResponse(response);
            status = Client.ControlResponse(status, reportReceiver);
            if (status == 50)
            {
                InitiateParameters();
                var resources = _productids?.SelectMany(prodid => AppUtil.GetResources(prodid)).ToList();
                await FileUtil.DownloadMultipleFilesAsync(resources, reportReceiver);
            }
            return status;
        }

        /// <summary>
        /// Imports the product library of the product ids stored in "Plgs"
        /// </summary>
        /// <param name="reportReceiver"></param>
        /// <returns></returns>
        public async Task<int> ImportAddedPlgs(IProgress<ReportFormat> reportReceiver, Dictionary<string, string> plgs)
        {
            var response = await Client.PostRequest("add_product_ids", reportReceiver, plgs);
            var status = Client.SetRegResponse(response);
            status = Client.ControlResponse(status, reportReceiver);
            if (status == 60)
            {
                InitiateParameters();
                var resources = _productids?.SelectMany(prodid => AppUtil.GetResources(prodid)).ToList();
                await FileUtil.DownloadMultipleFilesAsync(resources, reportReceiver);
            }
            // The status passes through ControlResponse a second time before it is returned.
            return Client.ControlResponse(status, reportReceiver);
        }

        public async Task<int> ImportUserLibrary(IProgress<ReportFormat> reportReceiver, int? productId = null)
        {
            var response = await Client.PostRequest("get_user_library", reportReceiver);
            var status = Client.SetRegResponse(response);
            status = Client.ControlResponse(status, reportReceiver);
            if (status == 80)
            {
                InitiateParameters();
                // An empty library means there are no resources to fetch.
                if (_productids == null || !_productids.Any())
                {
                    return status;
                }
                // With a productId, only that product's resources are downloaded, even though the
                // whole library was refreshed, and its old files are deleted first.
                var resources = productId == null ? _productids.SelectMany(prodid => AppUtil.GetResources(prodid)).ToList() : AppUtil.GetResources((int)productId);
                if (productId != null) AppUtil.Delete((int)productId);              // Deletes the product's files from the user folder.
                await FileUtil.DownloadMultipleFilesAsync(resources, reportReceiver);
            }
            return status;
        }

        public async Task<int> ImportUserLibraryAfterRemove(string prodIds, IProgress<ReportFormat> reportReceiver)
        {
            var dictProdIds = new Dictionary<string, string>()
            {
                { "act_prodids", prodIds },
            };
            var response = await Client.PostRequest("get_user_library_after_remove", reportReceiver, dictProdIds);
            var status = Client.SetRegResponse(response);
            status = Client.ControlResponse(status, reportReceiver);
            if (status == 70)
            {
                InitiateParameters();
                //From prodId string to List<int>
                var removedProductIds = prodIds.Split(' ').Select(int.Parse).ToList();

                //Delete the files of removed product ids from the user folder
                foreach (int productId in removedProductIds)
                {
                    AppUtil.Delete(productId);
                }
            }
            return status;
        }

        public async Task<int> ImportUserLibraryAfterAdd(string prodIds, IProgress<ReportFormat> reportReceiver)
        {
            var dictProdIds = new Dictionary<string, string>()
            {
                { "act_prodids", prodIds },
            };
            var response = await Client.PostRequest("get_user_library_after_add", reportReceiver, dictProdIds);
            var status = Client.SetRegResponse(response);
            status = Client.ControlResponse(status, reportReceiver);
            if (status == 60)
            {
                InitiateParameters();

                //From prodId string to List<int>
                var addedProductIds = prodIds.Split(' ').Select(int.Parse).ToList();
                var allResources = new List<string>();
                foreach (int productId in addedProductIds)
                {
                    // A product that the server does not list has no resources.
                    allResources.AddRange(AppUtil.GetResources(productId) ?? new List<string>());
                }

                await FileUtil.DownloadMultipleFilesAsync(allResources, reportReceiver);
            }
            return status;
        }




        /// <summary>
        /// Retrieves distinct ProductIds from the extended data of the model space entities registered under the "ProdId$e" application name.
        /// </summary>
        private List<int> GetDwgProductIds()
        {
            // Create a list to store unique values
            var productIds = new List<int>();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // The transaction only reads, and committing it ends it without changes.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                foreach (ObjectId objId in btr)
                {
                    Entity ent = tr.GetObject(objId, OpenMode.ForRead) as Entity;

                    if (ent != null)
                    {
                        ResultBuffer rb = ent.GetXDataForApplication("ProdId$e");
                        if (rb != null)
                        {
                            // Examine the XData buffer for the registered application name
                            foreach (TypedValue tv in rb)
                            {
                                // The buffer holds only this application's XData, so Int32 values
                                // of other apps are not counted.
                                if (tv.TypeCode == (int)DxfCode.ExtendedDataRegAppName && (string)tv.Value == "ProdId$e")
                                {
                                    // When the application name is found, collects every DxfCode.ExtendedDataInteger32 value of its XData as product ids.
                                    foreach (TypedValue tv2 in rb)
                                    {
                                        if (tv2.TypeCode == (int)DxfCode.ExtendedDataInteger32)
                                        {
                                            productIds.Add((int)tv2.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                tr.Commit();
            }
            // Return the distinct values, or null if none were found
            return productIds.Count > 0 ? productIds.Distinct().ToList() : null;
        }
    }
}
