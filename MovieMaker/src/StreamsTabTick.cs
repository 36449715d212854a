/*
 * Holds one marker on the streams timeline: a fixed id and type string and a frame index.
 */
using System;
using Telviren.Interfaces;

namespace MovieMaker {
    public class StreamsTabTick : IStreamsTabTick{

        #region Constructors

        /// <summary>
        /// StreamsTab passes the current marker count as the id and "in" or "out" as the type.
        /// </summary>
        public StreamsTabTick(int id, String type, int index) {
            _id = id;
            _type = type;
            _index = index;
        }

        #endregion

        #region Fields

        private int _id;
        private int _index;
        private String _type = "";

        public int ID {
            get {
                return _id;
            }
        }

        public String Type {
            get {
                return _type;
            }
        }

        public int Index {
            get {
                return _index;
            }
            // Writable so a dragged marker can follow the pointer.
            set {
                _index = value;
            }
        }
        #endregion
    }
}
