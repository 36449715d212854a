// Stand-in for Emgu CV 2.x: Matrix<TDepth> of float or double, its Data pinned behind an MCvMat
// header.
using System;
using System.Runtime.InteropServices;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    public class Matrix<TDepth> : IDisposable where TDepth : new()
    {
        private readonly TDepth[,] _data;
        private GCHandle _pin;
        private IntPtr _header;

        public Matrix(TDepth[,] data)
        {
            if (typeof(TDepth) != typeof(float) && typeof(TDepth) != typeof(double))
                throw new NotSupportedException("Only float and double matrices are supported");
            _data = data;
            _pin = GCHandle.Alloc(_data, GCHandleType.Pinned);
            var mat = new MCvMat
            {
                rows = data.GetLength(0),
                cols = data.GetLength(1),
                elemSize = Marshal.SizeOf(typeof(TDepth)),
                data = _pin.AddrOfPinnedObject()
            };
            mat.step = mat.cols * mat.elemSize;
            _header = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MCvMat)));
            Marshal.StructureToPtr(mat, _header, false);
        }

        public Matrix(int rows, int cols) : this(new TDepth[rows, cols])
        {
        }

        ~Matrix()
        {
            Release();
        }

        public TDepth[,] Data { get { return _data; } }

        public IntPtr Ptr { get { return _header; } }

        public MCvMat MCvMat { get { return (MCvMat)Marshal.PtrToStructure(_header, typeof(MCvMat)); } }

        private void Release()
        {
            if (_header != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_header);
                _pin.Free();
                _header = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }
    }
}
