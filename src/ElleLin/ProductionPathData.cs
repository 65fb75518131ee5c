/*
 * Describes one production link: a product moving from a start producer to an end producer. It
 * carries an enabled flag, a visibility flag and an efficiency split into a constant part and a
 * temporary part. Observers are notified, each under its own option, when TotalEfficiency,
 * PathEnabled or IsPermanentlyVisible actually changes. Setting a value that has not changed
 * notifies nobody.
 */
using UnityEngine;
using CalraNex;
using System;

namespace ElleLin
{
    public class ProductionPathData : ObservableObject
    {
        public class ObservableOptions
        {
            public static readonly string TotalEfficiency = "efficiency";
            public static readonly string PathEnabled = "pathEnabled";
            public static readonly string IsPermanentlyVisible = "IsPermanentlyVisible";
        }
        
        private ProductType _product;
        private ProducerData _inputProducer;
        private ProducerData _consumer;

        private bool _pathEnabled;
        
        private float _efficiency;
        private float _tempEfficiency;
        private bool _isPermanentlyVisible;

        /// <summary>
        /// The product and both producers are fixed here and have no setters. Efficiency starts at
        /// zero and both flags start false.
        /// </summary>
        public ProductionPathData(ProductType type, ProducerData inputProducer, ProducerData consumer)
        {
            _product = type;
            _inputProducer = inputProducer;
            _consumer = consumer;
        }
        
        public Action CheckPrecursorsAction { get; set; }

        protected override void initObserverOptions()
        {
            AddObservableOption(ProductionPathData.ObservableOptions.TotalEfficiency);
            AddObservableOption(ProductionPathData.ObservableOptions.PathEnabled);
            AddObservableOption(ProductionPathData.ObservableOptions.IsPermanentlyVisible);
        }

        public float Efficiency
        {
            get { return _efficiency; }
        }
        
        public float TempEfficiency
        {
            get { return _tempEfficiency; }
        }

        public float TotalEfficiency
        {
            get
            {
                // The sum of both parts, so a constant 0.75 plus a temporary 0.25 gives 1.
                return _efficiency + _tempEfficiency;
            }
        }

        public void SetEfficiency(float constant, float temp)
        {
            // This is computed before the fields are overwritten, because TotalEfficiency reads
            // them. Going from (1, 0) to (0.5, 0.5) keeps a total of 1 and sends no notification,
            // even though both parts changed.
            var previouslyEqual = constant + temp == TotalEfficiency;
            _efficiency = constant;
            _tempEfficiency = temp;
            
            // do not notify at all if the total would still be the same (value cannot change back to be the same while this function is running!)
            if (!previouslyEqual)
            {
                notifyObservers(ProductionPathData.ObservableOptions.TotalEfficiency);
            }
        }

        /// <summary>
        /// The end of the link is the producer passed as consumer to the constructor.
        /// </summary>
        public ProducerData endProducer
        {
            get { return _consumer; }
        }
        
        /// <summary>
        /// The start of the link is the producer passed as inputProducer.
        /// </summary>
        public ProducerData startProducer
        {
            get { return _inputProducer; }
        }

        public ProductType Product
        {
            get
            {
                return _product;
            }
        }

        public bool PathEnabled
        {
            get { return _pathEnabled; }
            set
            {
                // Equal values return early, so observers only hear about real changes.
                if (_pathEnabled == value)
                {
                    return;
                }
                
                _pathEnabled = value;
                notifyObservers(ProductionPathData.ObservableOptions.PathEnabled);
            }
        }
        
        public bool IsPermanentlyVisible
        {
            get { return _isPermanentlyVisible; }
            set
            {
                if (_isPermanentlyVisible == value)
                {
                    return;
                }
                
                _isPermanentlyVisible = value;
                notifyObservers(ProductionPathData.ObservableOptions.IsPermanentlyVisible);
            }
        }
    }
}
