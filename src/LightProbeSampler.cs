/*
 * Computes spherical harmonics lighting on the CPU: InterpolateSH samples the light probes at a
 * position and packs the nine RGB coefficients into seven static vectors laid out like the shader
 * constants SHAr to SHC, and ShadeSH evaluates them for a normal to give an ambient color. ShadeSH
 * reads whatever the latest InterpolateSH call stored, so that call must come first. All buffers
 * are shared statics, so overlapping calls overwrite each other's results.
 */
using UnityEngine;

public class LightProbeSampler {
	
	public static Vector4 SHAr;
	public static Vector4 SHAg;
	public static Vector4 SHAb;
	public static Vector4 SHBr;
	public static Vector4 SHBg;
	public static Vector4 SHBb;
	public static Vector4 SHC;
	
	/// <summary>
	/// 27 floats: nine coefficients times three color channels.
	/// </summary>
	static float[] _probe =new float[27];
    static float[,] _sh = new float[9, 3];
    static Vector4[] _vCoeff = new Vector4[3];

    static Vector3 _x1 = Vector3.zero;
    static Vector3 _x2 = Vector3.zero;
    static Vector3 _x3 = Vector3.zero;

    static Vector4 _vN = Vector4.zero;
    static Vector4 _vB = Vector4.zero;
    static float _vC = 0;

    static Vector3 _sample = Vector3.zero;
    static Color _result = Color.black;
    
    static float SqrtPI = Mathf.Sqrt(Mathf.PI);
    
    /// <summary>
    /// Basis constants used to fold each SH band into the shader vector layout.
    /// </summary>
    static float fC0 = 1.0f / (2.0f * SqrtPI);
    static float fC1 = Mathf.Sqrt(3.0f) / (3.0f * SqrtPI);    
    static float fC2 = Mathf.Sqrt(15.0f) / (8.0f * SqrtPI);
    static float fC3 = Mathf.Sqrt(5.0f) / (16.0f * SqrtPI);
    static float fC4 = 0.5f * fC2;

    public static void InterpolateSH(Vector3 position, Renderer renderer)
    {
    	// The buffer is read as nine coefficients, each followed by its r, g, b values;
    	// coefficient 2, green, sits at index 7.
    	LightmapSettings.lightProbes.GetInterpolatedLightProbe(position, renderer, _probe);
    	int k = 0;
    	for(int col = 0; col < 9; col++)
    	{
    		for(int lig = 0; lig < 3; lig++) 
    		{
    			_sh[col, lig] = _probe[k] ;
    			k++;
    		}
    	}
    	
    	for(int col = 0; col < 3; col++) 
    	{
    		// A vectors hold the linear band, coefficients 1 to 3, in x, y, z and the constant
    		// term in w, which also absorbs the part of coefficient 6 removed from the z-squared
    		// term.
    		_vCoeff[col].x = -fC1 * _sh[3, col];
        	_vCoeff[col].y = -fC1 * _sh[1, col];
        	_vCoeff[col].z =  fC1 * _sh[2, col];
        	_vCoeff[col].w =  fC0 * _sh[0, col] - fC3 * _sh[6, col];
    	}
    	
    	SHAr = _vCoeff[0];
    	SHAg = _vCoeff[1];
    	SHAb = _vCoeff[2];
    	
    	for(int col = 0; col < 3; col++) 
    	{
    		// B vectors hold the four quadratic terms that pair with xy, yz, zz and zx in ShadeSH.
    		_vCoeff[col].x = fC2  * _sh[4, col];
        	_vCoeff[col].y = -fC2 * _sh[5, col];
        	_vCoeff[col].z = 3.0f * fC3 * _sh[6, col];
        	_vCoeff[col].w = -fC2 * _sh[7, col];
    	}
		
		SHBr = _vCoeff[0];
    	SHBg = _vCoeff[1];
    	SHBb = _vCoeff[2];
    	
		// Coefficient 8 for x squared minus y squared, one channel per component; w is set to 1
		// but dropped when ShadeSH stores the scaled vector in a Vector3.
		_vCoeff[0].x = fC4 * _sh[8, 0];
        _vCoeff[0].y = fC4 * _sh[8, 1];
        _vCoeff[0].z = fC4 * _sh[8, 2];
        _vCoeff[0].w = 1.0f;
        
        SHC = _vCoeff[0];
    	
    }
       
    public static Color ShadeSH(Vector3 normal)
    {    
        _x1 = Vector3.zero;
        _x2 = Vector3.zero;
        _x3 = Vector3.zero;
        
        //linear, with w = 1 for the constant term
        _vN = normal;
        _vN.w = 1f;
        _x1.x = Vector4.Dot(SHAr, _vN);
        _x1.y = Vector4.Dot(SHAg, _vN);
        _x1.z = Vector4.Dot(SHAb, _vN);
        
        // Quadratic basis products in the same order as the B vectors.
        _vB.x = normal.x * normal.y;
        _vB.y = normal.y * normal.z;
        _vB.z = normal.z * normal.z;
        _vB.w = normal.z * normal.x;
        
        //square
        
        _x2.x = Vector4.Dot(SHBr, _vB);
        _x2.y = Vector4.Dot(SHBg, _vB);
        _x2.z = Vector4.Dot(SHBb, _vB);
        
        //const
        
        _vC = normal.x * normal.x - normal.y * normal.y;
        
        // Assigning the Vector4 product to a Vector3 discards w.
        _x3 = SHC * _vC;
        
        //answer
        _sample = _x1 + _x2 + _x3;
        // Negative sums are turned positive by Abs rather than clamped to zero.
        _result.r = Mathf.Abs(_sample.x);
    	_result.g = Mathf.Abs(_sample.y);
    	_result.b = Mathf.Abs(_sample.z);
    	_result.a = 1f;
    	
    	return _result;
    }
    
}
