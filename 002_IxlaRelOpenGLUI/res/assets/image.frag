#ifdef GL_ES
precision mediump float;
#endif
varying vec4 fragColor;
varying vec2 fragTexCoord;
uniform sampler2D texture;
void main()
{
	gl_FragColor = texture2D(texture, fragTexCoord) * fragColor;
}
