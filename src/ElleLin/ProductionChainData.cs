/*
 * Indexes production paths two ways: by product, mapping to a list of paths, and by an
 * input/output product pair, mapping to a single path. The two indexes are filled by separate
 * calls, so they only agree if callers add to both. Only adding a pair-keyed path notifies
 * observers, under the ProductPairPathAdded option.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalraNex;

namespace ElleLin
{
    public class ProductionChainData : ObservableObject
    {   
        public class ObservableOptions
        {
            public static readonly string ProductPairPathAdded = "productPairPathAdded";
        }
        
        private Dictionary<ProductType, List<ProductionPathData>> _productToPaths = new Dictionary<ProductType, List<ProductionPathData>>();
        private Dictionary<PathProductPair, ProductionPathData> _productTypePairToPath = new Dictionary<PathProductPair, ProductionPathData>();

        protected override void initObserverOptions()
        {
            AddObservableOption(ProductionChainData.ObservableOptions.ProductPairPathAdded);
        }

        public ProductionPathData GetPath(ProductType inputConsumer, ProductType outputConsumer)
        {
            return GetPath(new PathProductPair(inputConsumer, outputConsumer));
        }

        public ProductionPathData GetPath(PathProductPair pathProductPair)
        {
            ProductionPathData productionPath;
            // TryGetValue leaves the result null when the pair is unknown, so callers get null
            // rather than an exception.
            _productTypePairToPath.TryGetValue(pathProductPair, out productionPath);
            
            return productionPath;
        }

        public List<ProductionPathData> GetPathsOf(ProductType product)
        {
            List<ProductionPathData> productionPaths;
            // An unknown product gives null, not an empty list. A found list is the stored one, so
            // adding to it changes the index.
            _productToPaths.TryGetValue(product, out productionPaths);
            
            return productionPaths;
        }

        public void AddProductToPath(ProductType product, ProductionPathData path)
        {
            List<ProductionPathData> productPaths;
            if (!_productToPaths.TryGetValue(product, out productPaths))
            {
                productPaths = new List<ProductionPathData>();
                _productToPaths[product] = productPaths;
            }
            // Nothing here prevents the same path from being listed twice for one product.
            productPaths.Add(path);
        }

        public void AddProductTypePairToPath(ProductType input, ProductType output, ProductionPathData path)
        {
            var pair = new PathProductPair(input, output);
            // Dictionary.Add throws on a pair that is already present, so each pair maps to
            // exactly one path.
            _productTypePairToPath.Add(pair, path);
            
            notifyObservers(ProductionChainData.ObservableOptions.ProductPairPathAdded);
        }

        public List<ProductionPathData> GetAllPathData()
        {
            // Copies the values, so the returned list does not follow later additions.
            return _productTypePairToPath.Values.ToList();
        }
    }

    /// <summary>
    /// As a struct without its own Equals, two pairs built from the same products compare equal and
    /// find the same dictionary entry.
    /// </summary>
    [System.Serializable]
    public struct PathProductPair
    {
        [SerializeField]
        private ProductType _inputProduct;
        
        [SerializeField]
        private ProductType _outputProduct;
        
        public PathProductPair(ProductType inputProduct, ProductType outputProduct)
        {
            _inputProduct = inputProduct;
            _outputProduct = outputProduct;
        }

        public ProductType InputProduct
        {
            get { return _inputProduct; }
        }

        public ProductType OutputProduct
        {
            get { return _outputProduct; }
        }
    }
}
