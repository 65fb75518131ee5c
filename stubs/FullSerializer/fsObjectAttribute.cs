// FullSerializer replacement: the attribute that names a model's version and its previous models.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class fsObjectAttribute : Attribute
    {
        /// <summary>The version written as "$version" with the model's data; null for an unversioned model.</summary>
        public string VersionString;

        /// <summary>The models this one is built from, each through a constructor taking it.</summary>
        public Type[] PreviousModels;

        public fsObjectAttribute()
        {
        }

        public fsObjectAttribute(string versionString, params Type[] previousModels)
        {
            VersionString = versionString;
            PreviousModels = previousModels;
        }

        /// <summary>Another name for VersionString.</summary>
        public string Version
        {
            get { return VersionString; }
            set { VersionString = value; }
        }

        /// <summary>Another name for PreviousModels.</summary>
        public Type[] Previous
        {
            get { return PreviousModels; }
            set { PreviousModels = value; }
        }
    }
}
