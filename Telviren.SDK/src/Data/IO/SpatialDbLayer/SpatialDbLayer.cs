/*
 * Wraps an ISpatialDbLayerProvider as one named table. Each operation forwards to the provider
 * together with Name. Url names the data source and must be set before Open or Retrieve, since
 * both read it. Dispose closes the provider and then disposes it. Schema is fetched from the
 * provider on first use and cached until it is set or refreshed by Create.
 */
using GeoAPI.Geometries;

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.IO.SpatialDbLayer
{
    public class SpatialDbLayer : IDisposable {
        #region Member
        /// <summary>
        /// Cache behind Schema. Null means the schema is read from the provider on the next get.
        /// </summary>
        public List<KeyValuePair<string, Type>> _schema;
        ISpatialDbLayerProvider _provider;
        #endregion Member

        #region Properties
        public string Name{
            get;
            set;
        }

        public FileInfo Url{
            get;
            set;
        }

        public int SRID{
            get { return _provider.SRID; }
        }

        public List<KeyValuePair<string, Type>> Schema{
            get{
                if( _schema == null ){
                    // The first read asks the provider for the schema of the current Name table.
                    _schema = _provider.Schema( Name, false, true ).ToList();
                }
                return _schema;
            }
            set{
                _schema = value;
            }
        }
        #endregion Properties

        #region Constructor
        public SpatialDbLayer( ISpatialDbLayerProvider provider ){
            _provider = provider;
        }

        #endregion Constructor

        #region Methods

        public void Open(){
            _provider.Open( Url, true );
        }
        
        public void Dispose(){
            _provider.Close();
            _provider.Dispose();
        }

        public void Create(){
            // The table is created from whatever Schema returns, whether set by the caller or
            // fetched from the provider. It is then read back so the cache matches the table that
            // was created.
            _provider.CreateTable( Name, Schema );
            Schema = _provider.Schema( Name, false, true ).ToList();
        }

        public void Truncate(){
            _provider.TruncateTable( Name );
        }

        public void Delete( Interfaces.IFeature feature ){
            _provider.Delete( Name, feature );
        }

        public void Update( Interfaces.IFeature feature ){
            _provider.Update( Name, feature );
        }

        public List<int> Insert( IEnumerable<Interfaces.IFeature> features ){
            return _provider.Insert( Name, features );  
        }

        public int Insert( Interfaces.IFeature feature ){
            return _provider.Insert( Name, feature );
        }
        
        public void Insert( Interfaces.ILayer layer ){
            // The table is emptied first, so the layer's features replace all existing rows. The
            // features are inserted one call at a time.
            _provider.TruncateTable( Name );
            foreach( var feature in layer.Features ){
                _provider.Insert( Name, feature );
            }
        }


        /// <summary>
        /// Retrieve overwrites Name with the file name without its extension. For example, Url
        /// roads.sqlite gives Name roads, and later calls then target that table.
        /// </summary>
        public Interfaces.ILayer Retrieve(){
            // store the name of the file as tablename
            Name = Path.GetFileNameWithoutExtension( Url.Name );
            var input = _provider.Retrieve( Name );
            input.Name = Name;
            return input;
        }

        public Interfaces.ILayer Retrieve( double minX, double minY, double maxX, double maxY ){
            // Envelope takes x1, x2, y1, y2, hence the reordered arguments.
            return Retrieve(  new LocalBoundingBoxQuery(new Envelope( minX, maxX, minY, maxY )) );
        }

        public Interfaces.ILayer Retrieve(IQueryFilter filter){
            // Name is reset from Url here as well, so a filtered read also targets the file's
            // table.
            Name = Path.GetFileNameWithoutExtension( Url.Name );
            var input = _provider.Retrieve( Name, filter );
            input.Name = Name;
            return input;
        }
        #endregion Methods
    }
}
