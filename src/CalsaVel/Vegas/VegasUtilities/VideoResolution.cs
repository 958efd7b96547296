/*
 * Wraps a resolution choice and a frame-rate choice as plain objects, each pairing a display label
 * with a Resolution or FrameRate value and numeric sizes or rates. Each class exposes its state
 * both as public fields and as matching properties that read and write those same fields. Clone
 * copies every field into a new instance, and ToString returns the label.
 */
using CalsaVel.Vegas;


namespace CalsaVel.Vegas.VegasUtilities {
	public class VideoResolution {
  
		public string m_displayString;
		public Resolution m_theResolution;
		public int m_width;
		public int m_height;


	  public VideoResolution(string dispStr, Resolution theRes, int width, int height) {
          m_displayString = dispStr;
          m_theResolution = theRes;
          m_width = width;
          m_height = height;
      }


      /// <summary>
      /// Builds a separate wrapper from the four current field values, so later assignments to the
      /// copy's fields leave this instance unchanged.
      /// </summary>
      public VideoResolution Clone () {
          return new VideoResolution(m_displayString, m_theResolution, m_width, m_height);
      }


      /// <summary>
      /// Returning the label means any code that formats this object as text shows the display
      /// string rather than the type name.
      /// </summary>
      public override string ToString () {
          return m_displayString;
      }


      // Properties

      public string DisplayString {
          get { return m_displayString; }
          set { m_displayString = value; }
      }

      public Resolution TheResolution {
          get { return m_theResolution; }
          set { m_theResolution = value; }
      }

      public int width {
          get { return m_width; }
          set { m_width = value; }
      }

      public int height {
          get { return m_height; }
          set { m_height = value; }
      }
  }

  public class VideoFrameRate {
    
		public string m_displayString;
		public FrameRate m_theFrameRate;
		/// <summary>
		/// Whole-number rate kept alongside the exact double; the constructor sets both
		/// independently, and nothing here checks that they agree.
		/// </summary>
		public int m_framesPerSecond;
		public double m_exactFramesPerSecond;


	  public VideoFrameRate(string dispStr, FrameRate theFrameRate, int framesPerSecond, double exactFramesPerSecond) {
          m_displayString = dispStr;
          m_theFrameRate = theFrameRate;
          m_framesPerSecond = framesPerSecond;
          m_exactFramesPerSecond = exactFramesPerSecond;
      }


      public VideoFrameRate Clone () {
		  return new VideoFrameRate(m_displayString, m_theFrameRate, m_framesPerSecond, m_exactFramesPerSecond);
      }


      public override string ToString () {
          return m_displayString;
      }


      // Properties

      public string DisplayString {
          get { return m_displayString; }
          set { m_displayString = value; }
      }

      public FrameRate TheFrameRate {
          get { return m_theFrameRate; }
          set { m_theFrameRate = value; }
      }

      public int FramesPerSecond {
          get { return m_framesPerSecond; }
          set { m_framesPerSecond = value; }
      }
        
      public double ExactFramesPerSecond {
          get { return m_exactFramesPerSecond; }
          set { m_exactFramesPerSecond = value; }
      }
  }

}
