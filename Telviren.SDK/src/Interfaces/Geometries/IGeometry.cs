using System;
using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Geometries
{    
    ///<summary>
    /// IGeometry interface.
    ///
    /// Provides properties that can be used to represent a Geometry within the realm.
    ///
    /// Provides a method to return the geometry to wkt, a property to get the collection of coordinates, another property 
    /// to return the Spatial Reference Id -- and many, many more.
    /// 
    /// Toying around with Kml, for instance - and needed to bolster the capabilities of any potential
    /// KmlEngine. Going to keep this generic and not overly specific to Kml simply because generics, generics.
    ///
    /// __So far the Kml Engine is able to read in a Kml; takes the 3rd party bits (SharpKml, in this case)__
    ///
    /// __- so we can look directly at the data__
    ///
    /// __- and can translate that into our own defined set of objecs - 'Telviren.SDK.Interfaces.Geometry'__
    ///
    /// __So, gui and brain don't interact with the 3rd party objects - they're upstream from there - and the data__
    /// 
    /// __finds its way into the gui and brain.__
    ///    
    /// __Example - Road Centerlines - After pretending to do some things - and doing those things.__
    /// 
    /// __Kml:__
    /// 
    ///'<?xml version="1.0" encoding="UTF-8"?><kml xmlns="http://www.opengis.net/kml/2.2" xmlns:gx="http://www.google.com/kml/ext/2.2"><Document><name>pwidx.kml</name><Folder><name>pdx</name><Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl><LineString><tessellate>1</tessellate><coordinates>  
    ///
    /// -122.602301117492, 45.5391274959065, 0, -122.601245385954, 45.5396059851062, 0 </coordinates></LineString></Placemark><Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl><LineString><tessellate>1</tessellate><coordinates>-122.601245385954, 45.5396059851062, 0 -122.601189908466, 45.5396536736503, 0 -122.601065290293, 45.5397411164538, 0 -122.601032557276, 45.5397563155785, 0</coordinates></LineString></Placemark><Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl>
    /// <LineString><tessellate>1</tessellate><coordinates>-122.601032557276, 45.5397563155785, 0 -122.600968375369, 45.5397701595533, 0 -122.600658923348, 45.5398094895545, 0 -122.600333813529, 45.539853311714, 0 -122.600069348369, 45.5398699943216, 0 -122.599986458851, 45.5398874185624, 0 </coordinates></LineString></Placemark><Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl><LineString><tessellate>1</tessellate><coordinates>-122.599986458851, 45.5398874185624, 0 -122.599884620199, 45.5399012285013, 0 -122.599801639515, 45.539909081248, 0 -122.599670810027, 45.5399166566686, 0 -122.599447935828, 45.5399291911011, 0 -122.599255788853, 45.5399404958642, 0</coordinates></LineString></Placemark>
    /// <Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl><LineString><tessellate>1</tessellate><coordinates>-122.599255788853, 45.5399404958642, 0 -122.59915290283, 45.5399431647833, 0 -122.599085572093, 45.5399434908596, 0 -122.598898463699, 45.5399443930147, 0 </coordinates></LineString></Placemark><Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl><LineString><tessellate>1</tessellate><coordinates>-122.598898463699, 45.5399443930147, 0 -122.598764733782, 45.5399418835152, 0 -122.598614149471, 45.5399419731337, 0 -122.59836481637, 45.5399421215353, 0 -122.598196636567, 45.5399463781635, 0 -122.598080483126, 45.539959158204, 0 </coordinates></LineString></Placemark>
    /// <Placemark><name>0004168</name><styleUrl>#HP; #SP</styleUrl><LineString><tessellate>1</tessellate><coordinates>-122.598080483126, 45.539959158204, 0 -122.597918421128, 45.5399860754637, 0 -122.597659142579, 45.5400305457296, 0 -122.597433780305, 45.5401055391651, 0 -122.597300236752, 45.5401666926294, 0 -122.59724491221, 45.5401737392668, 0 -122.597188441644, 45.5401814143803, 0 -122.597329334865, 45.5403099191892, 0 -122.597336639032, 45.5403604026908, 0 </coordinates></LineString></Placemark></Folder></Document></kml>
    ///
    /// __Brain:__
    /// 
    /// { Id: 59,
    /// 
    /// Type: 18,
    /// 
    /// Name: 'pdx',
    /// 
    /// Geometries: [ { Id: 4,
    /// 
    /// SRID: 4326,
    /// 
    /// WKT: 'LINESTRING(-122.5987880005313 45.539944144732666 0,-122.59890512284656 45.53994256171767 0,-122.59899738484908 45.53993880845644 0,-122.59908171928102 45.539934897677015 0,-122.59915538087217 45.53992998983896 0,-122.599255788853 45.539940495864214 0,-122.59968667617008 45.539914238887355 0,-122.59974079869809 45.53991093100545 0,-122.6000447333605 45.539877041843654 0,-122.60008014115548 45.53986114471428 0,-122.60022607437596 45.5398436664369 0,-122.60042413787548 45.539820771867366 0,-122.60063241386049 45.53979101411559 0,-122.60074897177688 45.53976201200268 0,-122.6007766419678 45.539755591114844 0,-122.60088878622596 45.53972823631399 0,-122.60095296797439 45.5397263876394 0,-122.60145393912483 45.53971001791491 0,-122.60179432961759 45.53970011591254 0,-122.60292845435852 45.539676762240026 0,-122.60330138393606 45.53967657459147 0,-122.60360505216147 45.539676766822974 0,-122.60556145877824 45.53965200637191 0,-122.60589530825893 45.53963763245915 0,-122.60676784780554 45.539600436656015 0,-122.606841677562 45.5396000969279 0,-122.60688460185301 45.53959830985472 0,-122.60698352140331 45.53959512858269 0,-122.60773094092557 45.539568923978554 0,-122.60832994219179 45.539542973785645 0,-122.60948541507196 45.53950869707511 0,-122.61047393660358 45.53948709196971 0,-122.61227735330528 45.53944014650139 0,-122.61296106788363 45.539420217529075 0,-122.61350365995734 45.539430534210374 0,-122.61552186634207 45.53960217535462 0,-122.61591533374891 45.53963125775468 0,-122.61736492239416 45.53964227452989 0,-122.618499023883 45.53961158146033 0,-122.61852017010042 45.53964460154101 0,-122.61961005819908 45.539606607849945 0,-122.61991380520635 45.53959281481328 0,-122.62032418190058 45.53963230465671 0,-122.62044379638369 45.539636586127104 0,-122.62059558113125 45.53959561862964 0,-122.62184368351744 45.539262053584244 0,-122.62528511244479 45.539074678202955 0,-122.62514217563498 45.53924129756302 0,-122.62489160236737 45.539273688458645 0,-122.62484175652608 45.5393124038007 0,-122.62451320787523 45.53932668683237 0,-122.62367257783416 45.53931831484815 0,-122.62278489676273 45.53931631374724 0,-122.62252817770304 45.53959979290651 0,-122.625048623057 45.53959578417717 0)',
    /// 
    /// Props: [] } ],
    /// 
    /// Labels: [] },
    /// 
    /// Id: 60,
    /// 
    /// Type: 18,
    /// 
    /// Name: 'pdx',
    /// 
    /// Geometries: [ { Id: 5,
    /// 
    /// SRID: 4326,
    /// 
    /// WKT: 'LINESTRING(-122.602301117492, 45.5391274959065, 0, -122.601245385954, 45.5396059851062, 0, -122.601189908466, 45.5396536736503, 0, -122.601065290293, 45.5397411164538, 0, -122.601032557276, 45.5397563155785, 0, -122.600968375369, 45.5397701595533, 0, -122.600658923348, 45.5398094895545, 0, -122.600333813529, 45.539853311714, 0, -122.600069348369, 45.5398699943216, 0, -122.599986458851, 45.5398874185624, 0, -122.599884620199, 45.5399012285013, 0, -122.599801639515, 45.539909081248, 0, -122.599670810027, 45.5399166566686, 0, -122.599447935828, 45.5399291911011, 0, -122.599255788853, 45.5399404958642, 0, -122.59915290283, 45.5399431647833, 0, -122.599085572093, 45.5399434908596, 0, -122.599022443678, 45.5399437921119, 0, -122.598898463699, 45.5399443930147, 0, -122.598764733782, 45.5399418835152, 0, -122.598614149471, 45.5399419731337, 0, -122.59836481637, 45.5399421215353, 0, -122.598196636567, 45.5399463781635, 0, -122.598080483126, 45.539959158204, 0, -122.597918421128, 45.5399860754637, 0, -122.597659142579, 45.5400305457296, 0, -122.597433780305, 45.5401055391651, 0, -122.597300236752, 45.5401666926294, 0, -122.597216772409, 45.540167718268, 0, -122.59724491221, 45.5401737392668, 0, -122.597188441644, 45.5401814143803, 0, -122.597329334865, 45.5403099191892, 0, -122.597336639032, 45.5403604026908, 0)',
    /// 
    /// Props: [] } ],
    /// 
    /// Labels: [] } ] }
    ///</summary>
    public interface IGeometry: IComparable, IComparable<IGeometry>, IEquatable<IGeometry>
    {
        ///<summary>
        /// Gets the Spatial Reference Numeral.
        /// </summary>
        /// <value>The Spatial Reference Numeral.</value>
        int SRID { get; }

        /// <summary>
        /// Well-known text of the geometry, using the default choice of what to emit.
        /// </summary>
        string ToWkt();

        /// <summary>
        /// Well-known text, with the Z values written only when EmitZ is true.
        /// </summary>
        string ToWkt(bool EmitZ);

        /// <summary>
        /// Well-known text; EmitSRID also writes the spatial reference number.
        /// </summary>
        string ToWkt(bool EmitZ, bool EmitSRID);

        /// <summary>
        /// Well-known text; EmitM also writes the measure values.
        /// </summary>
        string ToWkt(bool EmitZ, bool EmitSRID, bool EmitM);

        /// <summary>
        /// Well-known binary of the geometry, using the default choice of what to emit.
        /// </summary>
        byte[] ToWkb();

        /// <summary>
        /// Well-known binary, with the Z values written only when EmitZ is true.
        /// </summary>
        byte[] ToWkb(bool EmitZ);

        /// <summary>
        /// Well-known binary; EmitSRID also writes the spatial reference number.
        /// </summary>
        byte[] ToWkb(bool EmitZ, bool EmitSRID);

        /// <summary>
        /// Well-known binary; EmitM also writes the measure values.
        /// </summary>
        byte[] ToWkb(bool EmitZ, bool EmitSRID, bool EmitM);

        /// <summary>
        /// Gets the collection of coordinate that make up the geometry.
        /// </summary>
        /// <value>The coordinates.</value>
        IEnumerable<ICoordinate> Coordinates { get; }
    }

    /// <summary>
    /// Geometry made up of other geometries.
    /// </summary>
    public interface IGeometryCollection : IGeometry
    {
        /// <summary>
        /// Parts of the collection.
        /// </summary>
        IEnumerable<IGeometry> Geometries { get; }
    }

    /// <summary>
    /// Geometry made up of points.
    /// </summary>
    public interface IMultiPoint : IGeometry
    {
        /// <summary>
        /// The points of this geometry.
        /// </summary>
        IEnumerable<IPoint> Points { get; }
    }

    /// <summary>
    /// Geometry made up of polygons.
    /// </summary>
    public interface IMultiPolygon : IGeometry
    {
        /// <summary>
        /// The polygons of this geometry.
        /// </summary>
        IEnumerable<IPolygon> Polygons { get; }
    }
    
}
