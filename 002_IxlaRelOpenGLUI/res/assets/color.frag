#ifdef GL_ES
precision mediump float;
#endif
varying vec4 fragColor;
void main()
{
	gl_FragColor = fragColor;
}
