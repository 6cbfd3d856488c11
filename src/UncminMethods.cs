namespace Zalbetia {
    /// <summary> Interface defining methods to minimize a function. </summary>
    public interface UncminMethods {
        /// <summary>
        /// Returns the function value at point x.
        /// </summary>
        double f_to_minimize(double[] x);
        void gradient(ref double[] x, ref double[] g);
        void hessian(ref double[] x, ref double[][] h);
    }
}
