/*
 * Holds an orientation as a quaternion with components W, X, Y and Z, gives it to OpenTK as a
 * Quaterniond, and builds one from roll, pitch and yaw angles. The parameterless constructor
 * leaves every component at 0, so callers either set the four properties or use FromRollPitchYaw.
 */
using Telviren.SDK.Interfaces;
using OpenTK;
using System;

namespace Telviren.SDK.Data.Types
{
    public class Pose : IPose
    {
        private double _w;
        public double W
        {
            get { return _w; }
            set
            {
                _w = value;
            }
        }
        private double _x;
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }
        private double _y;
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }
        private double _z;
        public double Z
        {
            get
            {
                return _z;
            }
            set
            {
                _z = value;
            }
        }

        public Pose()
        {

        }
        /// <summary>
        /// Arguments run with the scalar part first: w, x, y, z.
        /// </summary>
        public Pose(double w, double x, double y, double z)
        {
            this._w = w;
            this._x = x;
            this._y = y;
            this._z = z;
        }
        /// <summary>
        /// Quaterniond takes the vector part first, so W moves from first place in this class's
        /// constructor to last place here.
        /// </summary>
        public Quaterniond Quaternion
        {
            get
            {
                return new Quaterniond(_x, _y, _z, _w);
            }
        }

        /// <summary>
        /// Angles are in radians, since they go straight to Math.Sin and Math.Cos. Each angle is
        /// halved, and products of the half-angle sines and cosines give the four components.
        /// Example: roll 0, pitch 0 and yaw π give a half-yaw of π/2, so X is 0, Y is 1, Z is 0 and
        /// W is about 0.
        /// </summary>
        public static Pose FromRollPitchYaw(double roll, double pitch, double yaw)
        {
            Pose newPose = new Pose();

            double fSinRoll, fSinPitch, fSinYaw, fCosRoll, fCosPitch, fCosYaw;
            double fRollOver2 = roll * 0.5;
            fSinRoll = System.Math.Sin(fRollOver2);
            fCosRoll = System.Math.Cos(fRollOver2);
            double fPitchOver2 = pitch * 0.5;
            fSinPitch = System.Math.Sin(fPitchOver2);
            fCosPitch = System.Math.Cos(fPitchOver2);
            double fYawOver2 = yaw * 0.5;
            fSinYaw = System.Math.Sin((double)fYawOver2);
            fCosYaw = System.Math.Cos((double)fYawOver2);

            newPose.X = fCosYaw * fSinPitch * fCosRoll + fSinYaw * fCosPitch * fSinRoll;
            newPose.Y = fSinYaw * fCosPitch * fCosRoll - fCosYaw * fSinPitch * fSinRoll;
            newPose.Z = fCosYaw * fCosPitch * fSinRoll - fSinYaw * fSinPitch * fCosRoll;
            newPose.W = fCosYaw * fCosPitch * fCosRoll + fSinYaw * fSinPitch * fSinRoll;

            return newPose;
        }
    }
}
